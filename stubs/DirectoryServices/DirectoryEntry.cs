// Stand-in for System.DirectoryServices: an entry of the directory, read when its properties are
// first asked for and written through an LDAP modify.
using System.Collections;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
	public class DirectoryEntry
	{
		private readonly LdapServer m_oServer;
		private PropertyCollection m_oProperties;

		public DirectoryEntry(string path)
		{
			m_oServer = new LdapServer(path);
		}

		internal LdapServer Server
		{
			get { return m_oServer; }
		}

		/// <summary>
		/// RootDSE answers defaultNamingContext with the directory's first naming context.
		/// </summary>
		public PropertyCollection Properties
		{
			get
			{
				if (m_oProperties == null)
				{
					m_oProperties = new PropertyCollection();
					LdapConnection connection = m_oServer.Connect();
					LdapEntry entry = connection.Read(m_oServer.DN, m_oServer.IsRootDse ? new string[] { "*", "+" } : null);
					foreach (LdapAttribute attribute in entry.getAttributeSet())
						m_oProperties[attribute.Name].Load(m_oServer.Values(connection, attribute));
					if (m_oServer.IsRootDse)
						m_oProperties["defaultNamingContext"].Load(new object[] { m_oProperties["namingContexts"].Value });
				}
				return m_oProperties;
			}
		}

		/// <summary>
		/// Replaces each changed property; one set to null is removed.
		/// </summary>
		public void CommitChanges()
		{
			if (m_oProperties == null)
				return;
			ArrayList modifications = new ArrayList();
			foreach (PropertyValueCollection property in m_oProperties.Changed())
			{
				object value = property.Value;
				if (value == null)
				{
					if (property.WasPresent)
						modifications.Add(new LdapModification(LdapModification.DELETE, new LdapAttribute(property.Name)));
				}
				else if (value is byte[])
				{
					sbyte[] bytes = new sbyte[((byte[])value).Length];
					Buffer.BlockCopy((byte[])value, 0, bytes, 0, bytes.Length);
					modifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(property.Name, bytes)));
				}
				else
					modifications.Add(new LdapModification(LdapModification.REPLACE, new LdapAttribute(property.Name, value.ToString())));
			}
			if (modifications.Count == 0)
				return;
			m_oServer.Connect().Modify(m_oServer.DN, (LdapModification[])modifications.ToArray(typeof(LdapModification)));
			m_oProperties = null;
		}
	}

	/// <summary>
	/// An entry's properties by name, any case.
	/// </summary>
	public class PropertyCollection
	{
		private readonly Hashtable m_oValuesByName = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public PropertyValueCollection this[string propertyName]
		{
			get
			{
				PropertyValueCollection values = (PropertyValueCollection)m_oValuesByName[propertyName];
				if (values == null)
				{
					values = new PropertyValueCollection(propertyName);
					m_oValuesByName[propertyName] = values;
				}
				return values;
			}
		}

		internal ArrayList Changed()
		{
			ArrayList changed = new ArrayList();
			foreach (PropertyValueCollection values in m_oValuesByName.Values)
			{
				if (values.IsChanged)
					changed.Add(values);
			}
			return changed;
		}
	}

	public class PropertyValueCollection
	{
		private object[] m_aValues = new object[0];
		internal readonly string Name;
		internal bool IsChanged;
		internal bool WasPresent;

		internal PropertyValueCollection(string name)
		{
			Name = name;
		}

		internal void Load(object[] values)
		{
			m_aValues = values;
			WasPresent = values.Length > 0;
		}

		/// <summary>
		/// The first value, or null when there is none; setting null clears the property.
		/// </summary>
		public object Value
		{
			get { return m_aValues.Length == 0 ? null : m_aValues[0]; }
			set
			{
				m_aValues = value == null ? new object[0] : new object[] { value };
				IsChanged = true;
			}
		}
	}
}
