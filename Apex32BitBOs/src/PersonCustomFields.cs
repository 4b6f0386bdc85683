using System.Collections;
using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;

namespace Apex32BitBOs
{
	public class PersonCustomFieldSelect
	{
		public int PersonID;
		public string Field;
		public string Value;
	}

	/// <summary>
	/// People's values of a custom field.
	/// </summary>
	public class PersonCustomFields
	{
		/// <summary>
		/// The field's value for each person of the batch; unless onlyWithValues, a person
		/// without one is listed with "".
		/// </summary>
		public static PersonCustomFieldSelect[] ListForBatch(SqlConnection openConnection, int batchID, int fieldID, bool onlyWithValues)
		{
			ArrayList list = new ArrayList();
			using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spPersonCustomFieldListForBatch", "@batch_id", batchID, "@field_id", fieldID, "@only_with_values", onlyWithValues))
			{
				int iPersonIDOrdinal = reader.GetOrdinal("PersonID");
				int iFieldOrdinal = reader.GetOrdinal("Field");
				int iValueOrdinal = reader.GetOrdinal("Value");
				while (reader.Read())
				{
					PersonCustomFieldSelect value = new PersonCustomFieldSelect();
					value.PersonID = reader.GetInt32(iPersonIDOrdinal);
					value.Field = reader.GetString(iFieldOrdinal);
					value.Value = reader.GetString(iValueOrdinal);
					list.Add(value);
				}
			}
			return (PersonCustomFieldSelect[])list.ToArray(typeof(PersonCustomFieldSelect));
		}
	}
}
