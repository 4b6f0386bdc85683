/*
 * Per-user settings kept under HKEY_CURRENT_USER\Software\Apex\HR: logon server, user, database
 * and flags, an optional password, a local update folder and a last auto-update date. The
 * constructor loads these values and Save writes them back. The password is stored only when
 * RememberSQLPassword is set. EncodePassword shifts it character by character through m_xMatrix,
 * and DecodePassword reverses the shift with the same table. AutoUpdate compares the stored date
 * with today, and GetNewServerVersion reads a version number from versions.csv in the update
 * folder.
 */
using System;
using Microsoft.Win32;
using ApexBaseClasses;
using System.IO;

namespace WellaRia
{
	public class UserSettings2
	{
		public string m_tLocalUpdateFolder;
		public bool TrySALogonOnStartUp;
		public string LogonServer;
		public string LogonUser;
		public string LogonPassword;
		public bool RememberSQLPassword;
		public string Database;
		public bool LogonSQL;
		private System.DateTime m_dtAutoUpdateLast;
		private System.DateTime m_dt1900;
		private bool m_fLocalUpdateFolderDefined;
		private int[] m_xMatrix;

		/// <summary>
		/// Reads back what Save wrote; a value never saved keeps its default.
		/// </summary>
		public UserSettings2()
		{
			// Shift table for EncodePassword and DecodePassword, both indexed by character
			// position modulo its length. Changing any entry makes previously saved passwords
			// decode to different text.
			m_xMatrix = new int[] { 23, 5, 61, 17, 42, 9, 33 };
			// Reference date for AutoUpdateLast, which the registry holds as a day count from this
			// date. It is also the sentinel that makes AutoUpdate return true.
			m_dt1900 = new System.DateTime(1900, 1, 1);
			m_dtAutoUpdateLast = m_dt1900;
			// OpenSubKey opens the key read-only and returns null when the key does not exist, for
			// example before the first Save.
			RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Apex\\HR");
			// Without the key, the booleans keep their false defaults, and
			// m_fLocalUpdateFolderDefined stays false.
			if (key == null)
			{
				m_tLocalUpdateFolder = "";
				LogonServer = UserSettings2.DefaultServer;
				LogonUser = "";
				LogonPassword = "";
				Database = UserSettings2.DefaultDatabase;
				return;
			}
			using (key)
			{
				// The (int) casts expect the DWORD values that Save writes. A stored value of
				// another kind throws InvalidCastException.
				TrySALogonOnStartUp = (int)key.GetValue("TrySALogonOnStartUp", 0) != 0;
				m_tLocalUpdateFolder = (string)key.GetValue("LocalUpdateFolder");
				// Defined means only that the registry value exists, even when it is an empty
				// string. SetLocalUpdateFolderIfItExists never changes this flag.
				m_fLocalUpdateFolderDefined = (m_tLocalUpdateFolder != null);
				if (m_tLocalUpdateFolder == null)
					m_tLocalUpdateFolder = "";
				LogonServer = (string)key.GetValue("LogonServer", UserSettings2.DefaultServer);
				LogonUser = (string)key.GetValue("LogonUser", "");
				LogonSQL = (int)key.GetValue("LogonSQL", 0) != 0;
				RememberSQLPassword = (int)key.GetValue("RememberSQLPassword", 0) != 0;
				Database = (string)key.GetValue("Database", UserSettings2.DefaultDatabase);
				// A missing value gives 0 days, which is the 1900 sentinel, so AutoUpdate returns
				// true.
				m_dtAutoUpdateLast = m_dt1900.AddDays((int)key.GetValue("AutoUpdateLast", 0));
				// This runs after RememberSQLPassword is read, because that flag decides whether
				// the stored text is decoded or ignored.
				LogonPassword = RememberSQLPassword ? DecodePassword((string)key.GetValue("LogonPassword", "")) : "";
			}
		}
		#region Methods

		/// <summary>
		/// Sets the update folder to root + Updates\\ only when that folder holds versions.csv;
		/// otherwise it clears the folder. No separator is inserted, so root must end with one:
		/// root C:\\App\\ checks C:\\App\\Updates\\versions.csv. The change stays in memory until
		/// Save.
		/// </summary>
		public void SetLocalUpdateFolderIfItExists(string root)
		{
			string location;
			location = root + "Updates\\";
			if (File.Exists(location + UserSettings2.LatestVersionsCSV))
			{
				m_tLocalUpdateFolder = location;
				return;
			}
			m_tLocalUpdateFolder = "";
			return;
		}
		#endregion
		#region Properties		
		static string LatestVersionsCSV
		{
			get
			{
				return "versions.csv";
			}
		}
		public string LocalUpdateFolderSQL
		{
			get
			{
				// Appends a file name to the folder. With an empty folder, the result is just the
				// bare file name.
				return m_tLocalUpdateFolder + "updatesCumulative.sql";
			}
		}
		public string LocalUpdateFolderSE
		{
			get
			{
				return m_tLocalUpdateFolder + "updateSE2.exe";
			}
		}
		public bool LocalUpdateFolderDefined
		{
			get
			{
				return m_fLocalUpdateFolderDefined;
			}
		}

		/// <summary>
		/// True when the last auto-update date is more than 60 days before today. The 1900 sentinel
		/// always makes it true.
		/// </summary>
		public bool AutoUpdate
		{
			get
			{
				return (System.DateTime.Today - m_dtAutoUpdateLast).TotalDays > 60;
			}
			// Setting true stores the sentinel. Setting false records today only if the sentinel
			// is stored, so an existing date is kept. After true then false, the date becomes
			// today, and the getter stays false until 61 days have passed.
			set
			{
				if (value)
				{
					m_dtAutoUpdateLast = m_dt1900;
				}
				else
				{
					if (m_dtAutoUpdateLast == m_dt1900)
						m_dtAutoUpdateLast = System.DateTime.Today;
				}
				return;
			}
		}
		/// <summary>
		/// Returns -1 in three cases: the folder was absent from the registry at load, the folder
		/// is empty, or versions.csv is missing. Otherwise it parses the second comma-separated
		/// field of the whole file, so the text a,152 gives 152.
		/// </summary>
		public int GetNewServerVersion()
		{
			if (! m_fLocalUpdateFolderDefined)
				return -1;
			if (m_tLocalUpdateFolder == "")
				return -1;
			string location, text;
			int result;
			location = m_tLocalUpdateFolder + UserSettings2.LatestVersionsCSV;
			if (! File.Exists(location))
				return -1;
			using (StreamReader reader = new StreamReader(location))
			{
				text = reader.ReadToEnd();
				// int.Parse accepts a trailing newline after the number. A file without a comma
				// throws IndexOutOfRangeException, and a non-numeric field throws FormatException.
				result = int.Parse(text.Split(',')[1]);
			}
			return result;
		}

		public static string DefaultServer
		{
			get
			{
				// In SQL Server notation, the dot is the local machine and IHR is a named instance
				// on it.
				return ".\\IHR";
			}
		}
		public static string DefaultDatabase
		{
			get
			{
				return "IHR";
			}
		}

		#endregion
		
		/// <summary>
		/// CreateSubKey opens the key if it exists, so repeated saves overwrite values.
		/// AutoUpdateLast is stored as whole days since m_dt1900.
		/// </summary>
		public void Save()
		{
			// key is reassigned to the subkey, so the finally block closes whichever key was
			// opened last. If CreateSubKey throws, the CurrentUser root is closed instead.
			RegistryKey key = Registry.CurrentUser;
			try
			{
				key = key.CreateSubKey("Software\\Apex\\HR");
				key.SetValue("TrySALogonOnStartUp", this.TrySALogonOnStartUp ? 1 : 0);
				key.SetValue("LocalUpdateFolder", m_tLocalUpdateFolder);
				key.SetValue("LogonServer", this.LogonServer);
				key.SetValue("LogonUser", this.LogonUser);
				key.SetValue("LogonSQL", this.LogonSQL ? 1 : 0);
				key.SetValue("RememberSQLPassword", this.RememberSQLPassword ? 1 : 0);
				key.SetValue("Database", this.Database);
				// The cast drops any time of day. Only midnight dates are ever assigned to
				// m_dtAutoUpdateLast, so no part of the date is lost.
				key.SetValue("AutoUpdateLast", (int)(m_dtAutoUpdateLast - m_dt1900).TotalDays);
				// When the password is not remembered, an empty string overwrites any password
				// saved earlier.
				key.SetValue("LogonPassword", this.RememberSQLPassword ? EncodePassword(this.LogonPassword) : "");
			}
			catch (System.UnauthorizedAccessException)
			{
				// Only missing write permission is converted to a FriendlyException. Other
				// exceptions propagate unchanged.
				throw new FriendlyException("The system could not save your settings because your user account lacks Write permissions on the \"HKEY_CURRENT_USER\\Software\" registry key. Your administrator can resolve this issue by joining your account to the local \"Power Users\" group. Please advise your system administrator.");
			}
			finally
			{
				key.Close();
			}
		}
		private string EncodePassword(string password)
		{
			char[] newStr;
			int i;
			int iChar;
			// A null password gives an empty string, so Save stores an empty value.
			if (password == null)
				return "";
			newStr = new char[password.Length];
			i = 0;
			foreach (char ch in password.ToCharArray())
			{
				iChar = (int) ch;
				// Adds the table entry for this position and wraps the sum modulo 256. Only
				// character codes 0 to 255 round-trip; a higher code is reduced and decodes to a
				// different character.
				iChar = (iChar + m_xMatrix[i % m_xMatrix.Length]) % 256;
				newStr[i++] = (char) iChar;
			}
			return new string(newStr);
		}
		/// <summary>
		/// Subtracts the same entry at each position and wraps negative results by adding 256. For
		/// codes 0 to 255, decoding an encoded string returns the original text.
		/// </summary>
		private string DecodePassword(string password)
		{
			char[] newStr;
			int i;
			int iChar;
			if (password == null)
				return "";
			newStr = new char[password.Length];
			i = 0;
			foreach (char ch in password.ToCharArray())
			{
				iChar = (int) ch;
				iChar -= m_xMatrix[i % m_xMatrix.Length];
				if (iChar < 0)
					iChar += 256;
				newStr[i++] = (char) iChar;
			}
			return new string(newStr);
		}

	}
}
