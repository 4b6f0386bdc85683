// Stand-in for System.DirectoryServices: where a path goes, and the connection there.
using System.Collections;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
	/// <summary>
	/// An "LDAP://host:port/DN" path goes to that host. A path without a host, or RootDSE, goes
	/// to the directory that the settings HR_LDAP_HOST and HR_LDAP_PORT name, as a domain-joined
	/// machine finds its domain controller; every bind uses HR_LDAP_USER and HR_LDAP_PASSWORD.
	/// </summary>
	internal sealed class LdapServer
	{
		private const string OctetStringSyntax = "1.3.6.1.4.1.1466.115.121.1.40";
		private static readonly Hashtable m_oSchemasByHost = new Hashtable();
		private static readonly Hashtable m_oConnectionsByHost = new Hashtable();
		public string Host;
		public int Port;
		public string DN;
		public bool IsRootDse;

		public LdapServer(string path)
		{
			string rest = path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? path.Substring(7) : path;
			Host = Setting("HR_LDAP_HOST", "127.0.0.1");
			Port = int.Parse(Setting("HR_LDAP_PORT", "389"));
			int slash = rest.IndexOf('/');
			if (slash >= 0 || (rest.IndexOf('=') < 0 && rest.Length > 0 && !rest.Equals("RootDSE", StringComparison.OrdinalIgnoreCase)))
			{
				string host = slash >= 0 ? rest.Substring(0, slash) : rest;
				rest = slash >= 0 ? rest.Substring(slash + 1) : "";
				int colon = host.IndexOf(':');
				Host = colon >= 0 ? host.Substring(0, colon) : host;
				if (colon >= 0)
					Port = int.Parse(host.Substring(colon + 1));
			}
			IsRootDse = rest.Equals("RootDSE", StringComparison.OrdinalIgnoreCase);
			DN = IsRootDse ? "" : rest;
		}

		private static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		public string PathOf(string dn)
		{
			return "LDAP://" + Host + ":" + Port + "/" + dn;
		}

		/// <summary>
		/// The bound connection to the host, opened once and kept for the process: closing a
		/// Novell connection races its reader thread (a NullReferenceException, or Mono aborting).
		/// </summary>
		public LdapConnection Connect()
		{
			lock (m_oConnectionsByHost)
			{
				LdapConnection connection = (LdapConnection)m_oConnectionsByHost[Host + ":" + Port];
				if (connection == null || !connection.Connected)
				{
					connection = new LdapConnection();
					connection.Connect(Host, Port);
					connection.Bind(Setting("HR_LDAP_USER", ""), Setting("HR_LDAP_PASSWORD", ""));
					m_oConnectionsByHost[Host + ":" + Port] = connection;
				}
				return connection;
			}
		}

		/// <summary>
		/// The attribute's values: byte[] where its schema syntax is Octet String, strings else.
		/// </summary>
		public object[] Values(LdapConnection connection, LdapAttribute attribute)
		{
			LdapSchema schema;
			lock (m_oSchemasByHost)
			{
				schema = (LdapSchema)m_oSchemasByHost[Host + ":" + Port];
				if (schema == null)
				{
					schema = connection.FetchSchema(connection.GetSchemaDN());
					m_oSchemasByHost[Host + ":" + Port] = schema;
				}
			}
			LdapAttributeSchema definition = schema.getAttributeSchema(attribute.Name);
			if (definition == null || definition.SyntaxString != OctetStringSyntax)
				return attribute.StringValueArray;
			sbyte[][] raw = attribute.ByteValueArray;
			object[] values = new object[raw.Length];
			for (int i = 0; i < raw.Length; i++)
			{
				byte[] bytes = new byte[raw[i].Length];
				Buffer.BlockCopy(raw[i], 0, bytes, 0, bytes.Length);
				values[i] = bytes;
			}
			return values;
		}
	}
}
