using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;

namespace Apex32BitBOs
{
	/// <summary>
	/// What the current login may do in the database.
	/// </summary>
	public class Permissions
	{
		/// <summary>
		/// True when the db owner role holds Windows (DOMAIN\name) logins.
		/// </summary>
		public static bool DoesDBOwnerContainUsers(SqlConnection openConnection)
		{
			return Data.ExecuteCommandReturnBool(openConnection, "spPermissionDoesDBOwnerContainUsers", "@contains");
		}

		/// <summary>
		/// Null when the database doesn't know the group.
		/// </summary>
		public static TriState IsCurrentUserMemberOf(SqlConnection openConnection, string group)
		{
			SqlCommand command = Data.CreateSqlCommand("spPermissionIsCurrentUserMemberOf", openConnection);
			command.Parameters.Add("@group", SqlDbType.NVarChar, 128).Value = group;
			SqlParameter member = command.Parameters.Add("@is_member", SqlDbType.Bit);
			member.Direction = ParameterDirection.Output;
			command.ExecuteNonQuery();
			if (member.Value == null || member.Value is System.DBNull)
				return TriState.Null;
			return (bool)member.Value ? TriState.True : TriState.False;
		}

		public static bool IsCurrentUserDBOwner(SqlConnection openConnection)
		{
			return Data.ExecuteCommandReturnBool(openConnection, "spPermissionIsCurrentUserDBOwner", "@is_owner");
		}
	}
}
