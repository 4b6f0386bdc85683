using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using ApexBaseClasses;

namespace QuaroTo
{
	/// <summary>
	/// The settings of the sync service, read from its configuration file: the service's name
	/// with ".exe.config", in the program's folder unless the name is a path. appSettings hold
	/// the plain settings (named as below, first letter lower case), connectionStrings the HR
	/// databases, and fieldMappings the fields (see FieldMappings). %NAME% in a connection string
	/// or LDAP source is the environment variable NAME.
	/// </summary>
	public class LDAPSyncServiceSettings
	{
		#region Instance Data
		public bool Enable;
		public string[] ConnectionStrings;
		/// <summary>
		/// LDAP paths, separated by ";" in the file.
		/// </summary>
		public string[] LDAPSources;
		public string LDAPQuery;
		public string KeyApexField;
		public string KeyLDAPField;
		public bool SkipInactiveEmployees;
		public bool Verbose;
		/// <summary>
		/// Reads everything and writes nothing.
		/// </summary>
		public bool Test;
		public bool IgnoreLDAPSchemaErrors;
		public bool EnableApexDbInserts;
		/// <summary>
		/// Run after each insert, with the new person's ID as @person_id; "" for none.
		/// </summary>
		public string ExecuteSQLafterInsert;
		public FieldMappings FieldMappings;
		private string m_tServiceName;
		#endregion

		#region Methods
		public LDAPSyncServiceSettings(string serviceName)
		{
			m_tServiceName = serviceName;
			XmlDocument document = new XmlDocument();
			document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, serviceName + ".exe.config"));
			XmlNode configuration = document.DocumentElement;
			Enable = Flag(configuration, "enable");
			ArrayList connections = new ArrayList();
			foreach (XmlElement add in configuration.SelectNodes("connectionStrings/add"))
				connections.Add(Environment.ExpandEnvironmentVariables(add.GetAttribute("connectionString")));
			ConnectionStrings = (string[])connections.ToArray(typeof(string));
			LDAPSources = Environment.ExpandEnvironmentVariables(Setting(configuration, "ldapSources")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			LDAPQuery = Setting(configuration, "ldapQuery");
			KeyApexField = Setting(configuration, "keyApexField");
			KeyLDAPField = Setting(configuration, "keyLDAPField");
			SkipInactiveEmployees = Flag(configuration, "skipInactiveEmployees");
			Verbose = Flag(configuration, "verbose");
			Test = Flag(configuration, "test");
			IgnoreLDAPSchemaErrors = Flag(configuration, "ignoreLDAPSchemaErrors");
			EnableApexDbInserts = Flag(configuration, "enableApexDbInserts");
			ExecuteSQLafterInsert = Setting(configuration, "executeSQLafterInsert");
			FieldMappings = new FieldMappings(configuration.SelectSingleNode("fieldMappings"));
		}

		/// <summary>
		/// An appSettings value; "" when it is missing.
		/// </summary>
		private static string Setting(XmlNode configuration, string key)
		{
			foreach (XmlElement add in configuration.SelectNodes("appSettings/add"))
			{
				if (add.GetAttribute("key") == key)
					return add.GetAttribute("value");
			}
			return "";
		}

		private static bool Flag(XmlNode configuration, string key)
		{
			return string.Compare(Setting(configuration, key), "true", StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// The service's log is its standard output.
		/// </summary>
		public void LogInformation(string message)
		{
			Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + m_tServiceName + ": " + message);
		}

		/// <summary>
		/// Logs the exception's message, then those of its inner exceptions.
		/// </summary>
		public void LogException(Exception ex)
		{
			LogInformation("ERROR " + BAMUtilities.GetErrorMessage(ex));
		}

		/// <summary>
		/// The values joined with ", " (NULL for a missing one), for the log.
		/// </summary>
		public string EnumerateStrings(object[] values)
		{
			StringBuilder sb = new StringBuilder();
			foreach (object value in values)
			{
				if (sb.Length > 0)
					sb.Append(", ");
				sb.Append(value == null || value is DBNull ? "NULL" : value.ToString());
			}
			return sb.ToString();
		}
		#endregion
	}
}
