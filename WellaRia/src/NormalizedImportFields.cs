using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;
using Apex32BitBOs;

namespace WellaRia
{
	/// <summary>
	/// The HR fields a directory import can write, by name in any case: the columns of
	/// dbo.vwEmployeeAll, the database's custom fields, and the manager, which is assigned apart.
	/// </summary>
	public class NormalizedImportFields
	{
		public const string ManagerField = "Manager";
		private Hashtable m_oColumnsByName = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private Hashtable m_oCustomFieldIDsByName = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public NormalizedImportFields(SqlConnection openConnection)
		{
			using (IDataReader reader = Data.CreateSqlCommandForCreate("SELECT * FROM dbo.vwEmployeeAll WHERE 1 = 0", openConnection).ExecuteReader())
			{
				for (int i = 0; i < reader.FieldCount; i++)
					m_oColumnsByName[reader.GetName(i)] = reader.GetName(i);
			}
			foreach (CustomFieldSelect field in CustomFields.List(openConnection))
				m_oCustomFieldIDsByName[field.Field] = field.FieldID;
		}

		public bool IsManagerField(string field)
		{
			return string.Compare(field, ManagerField, StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// The custom field's ID, or -1 when field is not a custom field.
		/// </summary>
		public int GetCustomFieldID(string field)
		{
			if (m_oColumnsByName.Contains(field) || !m_oCustomFieldIDsByName.Contains(field))
				return -1;
			return (int)m_oCustomFieldIDsByName[field];
		}

		/// <summary>
		/// The column's name as the view spells it.
		/// </summary>
		public string GetIntrinsicField(string field)
		{
			if (!m_oColumnsByName.Contains(field))
				throw new ApplicationException("The field " + field + " is neither a column of dbo.vwEmployeeAll nor a custom field.");
			return (string)m_oColumnsByName[field];
		}
	}

	/// <summary>
	/// A manager assignment found during the import, made once every user is in the database.
	/// </summary>
	public class ImportDbManagerFromLDAPResult
	{
		public int EmployeeID;
		public string ManagerKey;

		public ImportDbManagerFromLDAPResult(int employeeID, string managerKey)
		{
			EmployeeID = employeeID;
			ManagerKey = managerKey;
		}
	}
}
