using System;
using System.Collections;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.Text;
using ApexBaseClasses;

namespace WellaRia
{
	/// <summary>
	/// Reads and writes the directory's users for the LDAP sync.
	/// </summary>
	public class LDAP
	{
		#region Directory
		/// <summary>
		/// Every entry under source matching query, with the given properties loaded.
		/// </summary>
		public static SearchResultCollection SearchLDAP(string source, string query, string[] properties)
		{
			DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry(source), query, properties);
			return searcher.FindAll();
		}

		/// <summary>
		/// The property's values, or null when the entry has none; throwWhenMissing makes a
		/// missing property an error instead.
		/// </summary>
		public static ResultPropertyValueCollection GetProperty(ResultPropertyCollection properties, string name, bool throwWhenMissing)
		{
			if (properties.Contains(name))
				return properties[name];
			if (throwWhenMissing)
				throw new ApplicationException("The LDAP property " + name + " was not returned. Check the property name against the directory's schema.");
			return null;
		}

		/// <summary>
		/// The GUID of the one user under the default directory whose property has value;
		/// Guid.Empty when no user, or more than one, has it. root is the path searched.
		/// </summary>
		public static Guid GetGuidForProperty(string property, string value, out string root)
		{
			root = "LDAP://" + (string)new DirectoryEntry("LDAP://RootDSE").Properties["defaultNamingContext"].Value;
			string query = "(&(objectCategory=person)(objectClass=user)(" + property + "=" + value + "))";
			using (SearchResultCollection results = SearchLDAP(root, query, new string[] { "objectGUID" }))
			{
				if (results.Count != 1)
					return Guid.Empty;
				return new Guid((byte[])results[0].Properties["objectGUID"][0]);
			}
		}

		/// <summary>
		/// Writes the values to the properties of the user with that GUID, by position; a null or
		/// empty value clears the property. The message says what changed.
		/// </summary>
		public static void UpdateADRecipient(Guid guid, string name, string[] properties, object[] values, StringBuilder message)
		{
			DirectoryEntry entry = FindUserByGuid(guid, name, new string[] { "objectGUID" }).GetDirectoryEntry();
			for (int i = 0; i < properties.Length; i++)
			{
				object value = (values[i] == null || DBNull.Value.Equals(values[i]) || values[i].ToString() == "") ? null : values[i];
				object old = entry.Properties[properties[i]].Value;
				if (object.Equals(old == null ? null : old.ToString(), value == null ? null : value.ToString()))
					continue;
				entry.Properties[properties[i]].Value = value;
				message.Append(properties[i]).Append(": '").Append(old).Append("' to '").Append(value).Append("'. ");
			}
			entry.CommitChanges();
		}

		/// <summary>
		/// The user with that GUID under the default directory, with the given properties.
		/// </summary>
		private static SearchResult FindUserByGuid(Guid guid, string name, string[] properties)
		{
			string root = "LDAP://" + (string)new DirectoryEntry("LDAP://RootDSE").Properties["defaultNamingContext"].Value;
			StringBuilder filter = new StringBuilder("(objectGUID=");
			foreach (byte b in guid.ToByteArray())
				filter.Append('\\').Append(b.ToString("x2"));
			filter.Append(')');
			using (SearchResultCollection results = SearchLDAP(root, filter.ToString(), properties))
			{
				if (results.Count != 1)
					throw new ApplicationException("No LDAP user has the GUID " + guid.ToString() + " (" + name + ").");
				return results[0];
			}
		}
		#endregion

		#region Database
		/// <summary>
		/// Writes each of the directory user's ldapFields to the person's field of the same
		/// position in targetFields, an intrinsic column or a custom field, in the caller's
		/// transaction; a property the user lacks is written as NULL. The manager field is not
		/// written: its value, the manager's key, is added to managerResults for the second pass.
		/// The message says what changed.
		/// </summary>
		public static void UpdateDbPerson(SqlTransaction transaction, NormalizedImportFields normalizedFields, Guid guid, int personID, string name, string[] ldapFields, string[] targetFields, StringBuilder message, ArrayList managerResults)
		{
			ResultPropertyCollection properties = FindUserByGuid(guid, name, ldapFields).Properties;
			for (int i = 0; i < ldapFields.Length; i++)
			{
				string value = null;
				if (properties.Contains(ldapFields[i]))
				{
					object ldapValue = properties[ldapFields[i]][0];
					value = ldapValue is byte[] ? new Guid((byte[])ldapValue).ToString() : ldapValue.ToString();
				}
				string previous;
				if (normalizedFields.IsManagerField(targetFields[i]))
				{
					managerResults.Add(new ImportDbManagerFromLDAPResult(personID, value));
					continue;
				}
				// A custom field holds "" for no value.
				int customFieldID = normalizedFields.GetCustomFieldID(targetFields[i]);
				if (customFieldID >= 0)
				{
					value = value ?? "";
					previous = Data.ExecuteCommandReturnString(transaction, "spPersonCustomFieldUpdate", "@person_id", personID, "@field_id", customFieldID, "@value", value, "@previous");
				}
				else
					previous = Data.ExecuteCommandReturnString(transaction, "spPersonUpdateField", "@person_id", personID, "@field", normalizedFields.GetIntrinsicField(targetFields[i]), "@value", (object)value ?? DBNull.Value, "@previous");
				if (previous != value)
					message.Append(targetFields[i]).Append(": '").Append(previous).Append("' to '").Append(value).Append("'. ");
			}
		}
		#endregion
	}
}
