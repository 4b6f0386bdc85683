// Stand-in for System.DirectoryServices: a subtree search and what it finds.
using System.Collections;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
	public class DirectorySearcher
	{
		private readonly DirectoryEntry m_oSearchRoot;
		private readonly string m_tFilter;
		private readonly string[] m_aPropertiesToLoad;

		public DirectorySearcher(DirectoryEntry searchRoot, string filter, string[] propertiesToLoad)
		{
			m_oSearchRoot = searchRoot;
			m_tFilter = filter;
			m_aPropertiesToLoad = propertiesToLoad;
		}

		public SearchResultCollection FindAll()
		{
			LdapServer server = m_oSearchRoot.Server;
			ArrayList results = new ArrayList();
			LdapConnection connection = server.Connect();
			LdapSearchResults found = connection.Search(server.DN, LdapConnection.SCOPE_SUB, m_tFilter, m_aPropertiesToLoad, false);
			while (found.hasMore())
			{
				LdapEntry entry = found.next();
				ResultPropertyCollection properties = new ResultPropertyCollection();
				foreach (LdapAttribute attribute in entry.getAttributeSet())
					properties.Add(attribute.Name, new ResultPropertyValueCollection(server.Values(connection, attribute)));
				results.Add(new SearchResult(server.PathOf(entry.DN), properties));
			}
			return new SearchResultCollection(results);
		}
	}

	public class SearchResultCollection : ICollection, IDisposable
	{
		private readonly ArrayList m_oResults;

		internal SearchResultCollection(ArrayList results)
		{
			m_oResults = results;
		}

		public SearchResult this[int index]
		{
			get { return (SearchResult)m_oResults[index]; }
		}

		public int Count
		{
			get { return m_oResults.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return m_oResults.SyncRoot; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			m_oResults.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return m_oResults.GetEnumerator();
		}

		/// <summary>
		/// Does nothing in this stub, unlike System.DirectoryServices, where Dispose releases the
		/// search's unmanaged resources.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class SearchResult
	{
		private readonly string m_tPath;
		private readonly ResultPropertyCollection m_oProperties;

		internal SearchResult(string path, ResultPropertyCollection properties)
		{
			m_tPath = path;
			m_oProperties = properties;
		}

		public string Path
		{
			get { return m_tPath; }
		}

		public ResultPropertyCollection Properties
		{
			get { return m_oProperties; }
		}

		public DirectoryEntry GetDirectoryEntry()
		{
			return new DirectoryEntry(m_tPath);
		}
	}

	/// <summary>
	/// The properties a search returned, by name in any case; one not returned is absent.
	/// </summary>
	public class ResultPropertyCollection
	{
		private readonly Hashtable m_oValuesByName = new Hashtable(StringComparer.OrdinalIgnoreCase);

		internal void Add(string name, ResultPropertyValueCollection values)
		{
			m_oValuesByName[name] = values;
		}

		public ResultPropertyValueCollection this[string name]
		{
			// A name the search did not return gives null here, unlike System.DirectoryServices,
			// which gives an empty collection.
			get { return (ResultPropertyValueCollection)m_oValuesByName[name]; }
		}

		public bool Contains(string propertyName)
		{
			return m_oValuesByName.Contains(propertyName);
		}
	}

	public class ResultPropertyValueCollection
	{
		private readonly object[] m_aValues;

		internal ResultPropertyValueCollection(object[] values)
		{
			m_aValues = values;
		}

		public object this[int index]
		{
			get { return m_aValues[index]; }
		}

		public int Count
		{
			get { return m_aValues.Length; }
		}
	}
}
