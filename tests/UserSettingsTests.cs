/*
 * Round-trips UserSettings2 through Save and a fresh instance, using a temporary folder holding
 * Updates\versions.csv, then checks that disabling password remembering and a missing update
 * folder clear those values on reload.
 */
using System;
using System.IO;
using WellaRia;
using Xunit;

namespace Tests
{
	public class UserSettingsTests
	{
		[Fact]
		public void SavedSettingsAreReadBack()
		{
			// The GUID keeps runs from sharing a folder, and the trailing separator lets later
			// paths be built by plain concatenation.
			string root = Path.Combine(Path.GetTempPath(), "hr-settings-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(root + "Updates\\");
			// The second field, 236, is the value GetNewServerVersion is expected to return after
			// reload.
			File.WriteAllText(root + "Updates\\versions.csv", "HR,236,2026");
			try
			{
				UserSettings2 settings = new UserSettings2();
				settings.SetLocalUpdateFolderIfItExists(root);
				Assert.Equal(root + "Updates\\updatesCumulative.sql", settings.LocalUpdateFolderSQL);
				settings.LogonServer = "hr-server";
				settings.LogonUser = "clerk";
				settings.LogonPassword = "Pa\u00e9ss~";
				settings.RememberSQLPassword = true;
				settings.LogonSQL = true;
				settings.Database = "HR2";
				settings.AutoUpdate = false;
				settings.Save();

				UserSettings2 loaded = new UserSettings2();
				Assert.True(loaded.LocalUpdateFolderDefined);
				Assert.Equal(236, loaded.GetNewServerVersion());
				Assert.Equal("hr-server", loaded.LogonServer);
				Assert.Equal("clerk", loaded.LogonUser);
				Assert.Equal("Pa\u00e9ss~", loaded.LogonPassword);
				Assert.True(loaded.LogonSQL);
				Assert.Equal("HR2", loaded.Database);
				Assert.False(loaded.AutoUpdate);

				loaded.RememberSQLPassword = false;
				loaded.AutoUpdate = true;
				// The folder does not exist, so after saving, the version lookup is expected to
				// return -1.
				loaded.SetLocalUpdateFolderIfItExists(root + "missing" + Path.DirectorySeparatorChar);
				loaded.Save();
				UserSettings2 forgotten = new UserSettings2();
				Assert.Equal("", forgotten.LogonPassword);
				Assert.True(forgotten.AutoUpdate);
				Assert.Equal(-1, forgotten.GetNewServerVersion());
			}
			finally
			{
				// Recursive delete removes the temporary tree even when an assertion fails.
				Directory.Delete(root, true);
			}
		}
	}
}
