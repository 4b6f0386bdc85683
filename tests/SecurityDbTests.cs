/*
 * Runs AsyncSecurityCheck.Requery against the test database three times, editing role membership
 * between runs. A plain connection is secure. A Windows member of db_owner seen from an SQL login
 * is insecure. An sa login whose password is the default is also insecure. Each block asserts the
 * flags left by the Requery just before it.
 */
using System.Data.SqlClient;
using WellaRia;
using Xunit;

namespace Tests
{
	public class SecurityDbTests
	{
		[Fact]
		public void RequeryTellsSecureFromInsecureDatabases()
		{
			using (SqlConnection connection = Db.Open())
			{
				AsyncSecurityCheck check = new AsyncSecurityCheck();
				check.Requery(connection, Db.ConnectionString);
				Assert.False(check.IsInsecure);
				Assert.True(check.IsCurrentUserDBOwner);
				Assert.False(check.IsCurrentUserSA);
				Assert.False(check.IsSAPasswordSetToDefault);
				Assert.False(check.IsCurrentUserMemberOfBuiltInAdministrators);

				// A Windows login among the db owners, reached by a SQL login, is insecure.
				Db.Scalar(connection, "INSERT INTO dbo.DatabaseRoleMember VALUES ('db_owner', 'HR\\clerk'), ('db_owner', 'sa')");
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(Db.ConnectionString);
				// Passing User ID and Password explicitly makes the check report the login as
				// SQL-authenticated.
				string sqlLogin = "User ID=" + builder.UserID + ";Password=" + builder.Password + ";Server=" + builder.DataSource + ";Database=" + builder.InitialCatalog;
				check.Requery(connection, sqlLogin);
				Assert.True(check.DoesDBOwnerContainWindowsUsers);
				Assert.True(check.WasCurrentUserSQLAuthenticated);
				Assert.True(check.IsInsecure);

				// So is an sa login that opens with the default password.
				Db.Scalar(connection, "DELETE FROM dbo.DatabaseRoleMember WHERE [Member] = 'HR\\clerk'");
				Db.Scalar(connection, "CREATE ROLE sa LOGIN PASSWORD '" + AsyncSecurityCheck.DefaultSAPassword + "'");
				// The finally drops the sa role even when an assertion fails, so later tests never
				// see it.
				try
				{
					check.Requery(connection, Db.ConnectionString);
					Assert.True(check.IsSAPasswordSetToDefault);
					Assert.True(check.IsInsecure);
					string saLogin = "Server=" + builder.DataSource + ";Database=" + builder.InitialCatalog + ";User ID=sa;Password=" + AsyncSecurityCheck.DefaultSAPassword;
					using (SqlConnection sa = new SqlConnection(saLogin))
					{
						sa.Open();
						// Requery on a connection opened as sa reports the current user as both sa
						// and db owner.
						check.Requery(sa, saLogin);
					}
					Assert.True(check.IsCurrentUserSA);
					Assert.True(check.IsCurrentUserDBOwner);
				}
				finally
				{
					Db.Scalar(connection, "DROP ROLE sa");
				}
			}
		}
	}
}
