/*
 * Drives LDAPSyncService end to end against the test database and the sample directory, then
 * checks database rows, directory attributes and the captured console log. Sync writes a config
 * file into a new temp folder, built from default appSettings, per-test overrides and the field
 * mappings. It then runs SyncLDAP once and returns everything written to Console. Tests share one
 * database and directory, so each first resets the rows it relies on. For example, ForgetDan
 * removes employee 000104 so that the insert path runs again. The last test checks
 * PersonIDHashedByLDAPKey on its own.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.DirectoryServices;
using QuaroTo;
using WellaRia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The LDAP sync between the sample database and the sample directory of stubs/start.
	/// </summary>
	public class SyncTests
	{
		/// <summary>
		/// Imports map directory attributes onto intrinsic or custom person fields; exports send
		/// Title and the office custom field to the directory.
		/// </summary>
		private const string Mappings = @"<import ldap='givenName' intrinsic='First Name' /><import ldap='sn' intrinsic='Last Name' />
			<import ldap='mail' intrinsic='Email' /><import ldap='employeeID' intrinsic='Employee Number' update='false' />
			<import ldap='telephoneNumber' custom='phone' /><import ldap='extensionAttribute1' intrinsic='Manager' />
			<export intrinsic='Title' ldap='title' /><export custom='office' ldap='physicalDeliveryOfficeName' />";

		/// <summary>
		/// Runs the sync with the given appSettings over the sample settings; returns its log.
		/// </summary>
		private static string Sync(string mappings, params string[] keyValues)
		{
			// Pairs of key and value: even indexes are keys, odd ones values.
			// executeSQLafterInsert runs after each insert with @person_id, which is how an
			// inserted person gets the title New hire.
			string[] settings = { "enable", "true", "ldapSources", "LDAP://ou=People,dc=hr,dc=example", "ldapQuery", "(&(objectCategory=person)(objectClass=user))",
				"keyApexField", "Employee Number", "keyLDAPField", "employeeID", "skipInactiveEmployees", "true", "verbose", "true", "ignoreLDAPSchemaErrors", "true",
				"enableApexDbInserts", "true", "executeSQLafterInsert", "UPDATE dbo.Person SET [Title] = 'New hire' WHERE [PersonID] = @person_id" };
			// The Hashtable lets a key in keyValues overwrite the default with the same key, for
			// example enable=false.
			System.Collections.Hashtable values = new System.Collections.Hashtable();
			for (int i = 0; i < settings.Length; i += 2)
				values[settings[i]] = settings[i + 1];
			for (int i = 0; i < keyValues.Length; i += 2)
				values[keyValues[i]] = keyValues[i + 1];
			// Values are XML-escaped because the LDAP query and the SQL contain & and quotes. Keys
			// and the connection string go in unescaped.
			string config = "<configuration><connectionStrings><add name='HR' connectionString='" + Db.ConnectionString + "' /></connectionStrings><appSettings>";
			foreach (string key in values.Keys)
				config += "<add key='" + key + "' value='" + System.Security.SecurityElement.Escape((string)values[key]) + "' />";
			// A GUID-named folder keeps runs apart. The service gets the base path Sync, and the
			// config is written beside it as Sync.exe.config.
			string folder = Path.Combine(Path.GetTempPath(), "hr-sync-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "Sync.exe.config"), config + "</appSettings><fieldMappings>" + mappings + "</fieldMappings></configuration>");
			StringWriter log = new StringWriter();
			TextWriter output = Console.Out;
			// Console is redirected so the log can be asserted. The finally restores Console and
			// deletes the folder even when SyncLDAP throws, which UnknownCustomFieldStopsTheRun
			// relies on.
			Console.SetOut(log);
			try
			{
				new LDAPSyncService(Path.Combine(folder, "Sync")).SyncLDAP();
			}
			finally
			{
				Console.SetOut(output);
				Directory.Delete(folder, true);
			}
			return log.ToString();
		}

		/// <summary>
		/// Indexing [0] requires the user to exist; the result is null only when that user lacks
		/// the property.
		/// </summary>
		private static object DirectoryValue(string employeeID, string property)
		{
			SearchResult user = LDAP.SearchLDAP("LDAP://ou=People,dc=hr,dc=example", "(employeeID=" + employeeID + ")", new string[] { property })[0];
			return user.Properties.Contains(property) ? user.Properties[property][0] : null;
		}

		/// <summary>
		/// Custom field rows are deleted first, while the subquery can still find the person's ID.
		/// </summary>
		private static void ForgetDan(SqlConnection connection)
		{
			Db.Scalar(connection, "DELETE FROM dbo.PersonCustomField WHERE [PersonID] IN (SELECT [PersonID] FROM dbo.Person WHERE [Employee Number] = '000104')");
			Db.Scalar(connection, "DELETE FROM dbo.Person WHERE [Employee Number] = '000104'");
		}

		[Fact]
		public void DisabledSyncChangesNothing()
		{
			using (SqlConnection connection = Db.Open())
			{
				// With enable=false, the run only logs that it is disabled, and the person count
				// stays the same.
				object people = Db.Scalar(connection, "SELECT count(*) FROM dbo.Person");
				Assert.Contains("Synchronizing LDAP is disabled in the configuration file", Sync(Mappings, "enable", "false"));
				Assert.Equal(people, Db.Scalar(connection, "SELECT count(*) FROM dbo.Person"));
			}
		}

		[Fact]
		public void DirectoryUsersUpdateInsertAndGetManagers()
		{
			using (SqlConnection connection = Db.Open())
			{
				ForgetDan(connection);
				// Setup: PersonID 1 gets a manager, and PersonID 2 gets a first name and title
				// that differ from the directory, so both directions have work to do.
				Db.Scalar(connection, "UPDATE dbo.Person SET [ManagerID] = 4 WHERE [PersonID] = 1");
				Db.Scalar(connection, "UPDATE dbo.Person SET [First Name] = 'Robert', [Title] = 'Payroll Specialist' WHERE [PersonID] = 2");
				string log = Sync(Mappings);
				// On import the directory wins: PersonID 2's first name and phone custom field
				// (FieldID 2) take directory values.
				Assert.Equal("Bob", Db.Scalar(connection, "SELECT [First Name] FROM dbo.Person WHERE [PersonID] = 2"));
				Assert.Equal("+1 555 0102", Db.Scalar(connection, "SELECT [Value] FROM dbo.PersonCustomField WHERE [PersonID] = 2 AND [FieldID] = 2"));
				Assert.Equal("101", Db.Scalar(connection, "SELECT [Employee Number] FROM dbo.Person WHERE [PersonID] = 1"));
				// Inserted with the SQL run after each insert; Bob's manager found without the zeros.
				Assert.Equal("New hire", Db.Scalar(connection, "SELECT [Title] FROM dbo.Person WHERE [Employee Number] = '000104'"));
				Assert.Equal(1, Db.Scalar(connection, "SELECT [ManagerID] FROM dbo.Person WHERE [PersonID] = 2"));
				// PersonID 1 ends with no manager, and the log records manager 000999 as tried.
				Assert.Equal(DBNull.Value, Db.Scalar(connection, "SELECT [ManagerID] FROM dbo.Person WHERE [PersonID] = 1"));
				Assert.Contains("Tried to assign manager 000999", log);
				Assert.Contains("LDAP user key is employeeID and property was not found", log);
				// Cara's account is new to the active people, but her e-mail is taken: that user
				// alone is rolled back.
				Assert.Contains("duplicate key value violates unique constraint", log);
				// The rolled-back user leaves exactly one matching row, and PersonID 3 keeps its
				// title.
				Assert.Equal(1L, Db.Scalar(connection, "SELECT count(*) FROM dbo.Person WHERE [Last Name] = 'Diaz'"));
				Assert.Equal("Recruiter", Db.Scalar(connection, "SELECT [Title] FROM dbo.Person WHERE [PersonID] = 3"));
				// HR to directory, for the people whose key the directory holds.
				Assert.Equal("Payroll Specialist", DirectoryValue("000102", "title"));
				Assert.Equal("HQ 2", DirectoryValue("000102", "physicalDeliveryOfficeName"));
				// Export skips people whose directory key is empty or not found, and skips
				// inactive people because skipInactiveEmployees is true.
				Assert.Contains("Skipping active db employee Moss, Frank because associated ldap guid value is empty", log);
				Assert.Contains("Skipping inactive db employee Diaz, Cara", log);
				Assert.Contains("Skipping active db employee Park, Gina because associated ldap", log);

				// A manager key without leading zeros is looked up as well.
				string root;
				// 000102's manager attribute is set to 101, without zeros, for a second run and
				// then restored to 000101 for later tests. The assertion after the restore reads
				// the database state left by the second run.
				Guid bob = LDAP.GetGuidForProperty("employeeID", "000102", out root);
				LDAP.UpdateADRecipient(bob, "Bob", new string[] { "extensionAttribute1" }, new object[] { "101" }, new System.Text.StringBuilder());
				Sync(Mappings);
				LDAP.UpdateADRecipient(bob, "Bob", new string[] { "extensionAttribute1" }, new object[] { "000101" }, new System.Text.StringBuilder());
				Assert.Equal(1, Db.Scalar(connection, "SELECT [ManagerID] FROM dbo.Person WHERE [PersonID] = 2"));
				// The second run does not insert 000104 again, and the title set by the
				// post-insert SQL is exported to the directory.
				Assert.Equal(1L, Db.Scalar(connection, "SELECT count(*) FROM dbo.Person WHERE [Employee Number] = '000104'"));
				Assert.Equal("New hire", DirectoryValue("000104", "title"));
			}
		}

		[Fact]
		public void InsertsCanBeDisabled()
		{
			using (SqlConnection connection = Db.Open())
			{
				ForgetDan(connection);
				// With inserts off, the missing directory user is logged and not added.
				string log = Sync(Mappings, "enableApexDbInserts", "false");
				Assert.Contains("inserts are disabled in configuration file (enableApexDbInserts=false)", log);
				Assert.Equal(0L, Db.Scalar(connection, "SELECT count(*) FROM dbo.Person WHERE [Employee Number] = '000104'"));
			}
		}

		[Fact]
		public void TestModeWritesNothing()
		{
			using (SqlConnection connection = Db.Open())
			{
				// The database edits would cause both an import and an export. In test mode
				// neither happens; the log shows the intended LDAP update and no Second pass.
				Db.Scalar(connection, "UPDATE dbo.Person SET [First Name] = 'Robert', [Title] = 'Payroll Lead' WHERE [PersonID] = 2");
				object people = Db.Scalar(connection, "SELECT count(*) FROM dbo.Person");
				object title = DirectoryValue("000102", "title");
				string log = Sync(Mappings, "test", "true");
				Assert.Contains("TEST: Would update LDAP person Jones, Robert (LDAP properties=title, physicalDeliveryOfficeName, dB values=Payroll Lead, HQ 2)", log);
				Assert.DoesNotContain("Second pass", log);
				Assert.Equal("Robert", Db.Scalar(connection, "SELECT [First Name] FROM dbo.Person WHERE [PersonID] = 2"));
				Assert.Equal(people, Db.Scalar(connection, "SELECT count(*) FROM dbo.Person"));
				Assert.Equal(title, DirectoryValue("000102", "title"));
			}
		}

		[Fact]
		public void AccountNameKeysDropTheDomain()
		{
			using (SqlConnection connection = Db.Open())
			{
				Db.Scalar(connection, "UPDATE dbo.Person SET [Title] = 'Chief People Officer' WHERE [PersonID] = 1");
				// Export mappings only, keyed by Login against sAMAccountName. PersonID 1 must
				// still find its directory user, and the log must have no Hashed line.
				string log = Sync("<export intrinsic='Title' ldap='title' /><export custom='office' ldap='physicalDeliveryOfficeName' />",
					"keyApexField", "Login", "keyLDAPField", "sAMAccountName");
				Assert.Equal("Chief People Officer", DirectoryValue("000101", "title"));
				Assert.Equal("HQ 1", DirectoryValue("000101", "physicalDeliveryOfficeName"));
				Assert.Contains("Skipping active db employee Moss, Frank because associated ldap", log);
				Assert.DoesNotContain("Hashed", log);
			}
		}

		[Fact]
		public void UnknownCustomFieldStopsTheRun()
		{
			// An unknown custom field name throws ApplicationException, and its message ends with
			// the unknown names.
			ApplicationException ex = Assert.Throws<ApplicationException>(() => Sync(Mappings + "<import ldap='title' custom='shoe size' />"));
			Assert.EndsWith("Field(s)=shoe size", ex.Message);
		}

		[Fact]
		public void KeysMatchWithAndWithoutLeadingZeros()
		{
			// Numeric keys match with leading zeros stripped on either side: 456 finds 000456, and
			// 000789 finds 789. Other keys match only exactly, case included, so neither AB12 nor
			// 0ab12 finds ab12. PersonID returns 0 for an unknown key, and Count counts added
			// people, not their padded forms.
			PersonIDHashedByLDAPKey keys = new PersonIDHashedByLDAPKey();
			keys.Add(1, "456");
			keys.Add(2, "000789");
			keys.Add(3, "ab12");
			Assert.True(keys.Contains("000456"));
			Assert.Equal(1, keys.PersonID("000456"));
			Assert.Equal(2, keys.PersonID("789"));
			Assert.Equal(3, keys.PersonID("ab12"));
			Assert.False(keys.Contains("AB12"));
			Assert.False(keys.Contains("0ab12"));
			Assert.Equal(0, keys.PersonID("x"));
			Assert.Equal(3, keys.Count);
		}
	}
}
