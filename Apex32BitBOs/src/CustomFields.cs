/*
 * Reads every row of the spCustomFieldList procedure into an array of FieldID and Field pairs, one
 * entry per row.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;

namespace Apex32BitBOs
{
	public class CustomFieldSelect
	{
		public int FieldID;
		public string Field;
	}

	/// <summary>
	/// The custom fields people can be given values of.
	/// </summary>
	public class CustomFields
	{
		public static CustomFieldSelect[] List(SqlConnection openConnection)
		{
			ArrayList list = new ArrayList();
			using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spCustomFieldList"))
			{
				// Column positions are looked up once before the loop and reused for every row.
				int iFieldIDOrdinal = reader.GetOrdinal("FieldID");
				int iFieldOrdinal = reader.GetOrdinal("Field");
				while (reader.Read())
				{
					CustomFieldSelect field = new CustomFieldSelect();
					field.FieldID = reader.GetInt32(iFieldIDOrdinal);
					field.Field = reader.GetString(iFieldOrdinal);
					list.Add(field);
				}
			}
			// No rows gives an empty array, not null.
			return (CustomFieldSelect[])list.ToArray(typeof(CustomFieldSelect));
		}
	}
}
