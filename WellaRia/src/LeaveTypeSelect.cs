using System.Collections;
using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;
using Apex32BitBOs;

namespace WellaRia
{
	public class LeaveTypes
	{
		/// <summary>
		/// Returns the new type's ID. A null typeID lets the database number the type, and a null
		/// flagsRO leaves its read-only flags clear.
		/// </summary>
		public static int Insert(SqlConnection openConnection, string type, string abbreviation, LeaveTypeFlagEnum flags, NullableInt typeID, NullableInt flagsRO)
		{
			return Data.ExecuteCommandReturnInt(openConnection, "spLeaveTypeInsert", "@type", type, "@abbreviation", abbreviation, "@flags", (int)flags, "@type_id", typeID, "@flags_ro", flagsRO, "@new_type_id");
		}

		public static LeaveTypeSelect[] List(SqlConnection openConnection)
		{
			int version = Company.GetServerVersion(openConnection);
			ArrayList list = new ArrayList();
			using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spLeaveTypeList"))
			{
				LeaveTypeSelectOrdinals ordinals = new LeaveTypeSelectOrdinals(reader, version);
				while (reader.Read())
				{
					LeaveTypeSelect type = new LeaveTypeSelect();
					ordinals.FillObjectFromReader(type, reader);
					list.Add(type);
				}
			}
			return (LeaveTypeSelect[])list.ToArray(typeof(LeaveTypeSelect));
		}
	}
}
