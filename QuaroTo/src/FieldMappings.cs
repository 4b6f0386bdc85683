using System;
using System.Collections;
using System.Xml;

namespace QuaroTo
{
	/// <summary>
	/// The fieldMappings section of the service's configuration file. Each import maps an LDAP
	/// source attribute to an HR field (intrinsic="column" or custom="field"), written on existing
	/// people too unless update="false"; each export maps an HR field (intrinsic or custom) to an
	/// LDAP target attribute. The HR fields an import writes, intrinsic and custom alike, are
	/// listed as IntrinsicTarget in the order of the LDAPSource list, so the two pair by position.
	/// </summary>
	public class FieldMappings
	{
		private Hashtable m_oFieldsByType = new Hashtable();
		private ArrayList m_oUpdatable = new ArrayList();
		private Hashtable m_oSourcesByLDAPTarget = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public FieldMappings(XmlNode section)
		{
			foreach (FieldTypeEnum type in Enum.GetValues(typeof(FieldTypeEnum)))
				m_oFieldsByType[type] = new ArrayList();
			if (section == null)
				return;
			foreach (XmlElement mapping in section.SelectNodes("import"))
			{
				string field = HRField(mapping, FieldTypeEnum.CustomTarget);
				Fields(FieldTypeEnum.LDAPSource).Add(mapping.GetAttribute("ldap"));
				Fields(FieldTypeEnum.IntrinsicTarget).Add(field);
				m_oUpdatable.Add(mapping.GetAttribute("update") != "false");
			}
			foreach (XmlElement mapping in section.SelectNodes("export"))
			{
				FieldTypeEnum type = mapping.HasAttribute("custom") ? FieldTypeEnum.CustomSource : FieldTypeEnum.IntrinsicSource;
				string field = HRField(mapping, FieldTypeEnum.CustomSource);
				Fields(FieldTypeEnum.LDAPTarget).Add(mapping.GetAttribute("ldap"));
				m_oSourcesByLDAPTarget[mapping.GetAttribute("ldap")] = new object[] { type, field };
			}
		}

		/// <summary>
		/// The mapping's HR field; a custom one is also listed under customType, and an intrinsic
		/// export under IntrinsicSource.
		/// </summary>
		private string HRField(XmlElement mapping, FieldTypeEnum customType)
		{
			if (mapping.HasAttribute("custom"))
			{
				Fields(customType).Add(mapping.GetAttribute("custom"));
				return mapping.GetAttribute("custom");
			}
			if (customType == FieldTypeEnum.CustomSource)
				Fields(FieldTypeEnum.IntrinsicSource).Add(mapping.GetAttribute("intrinsic"));
			return mapping.GetAttribute("intrinsic");
		}

		private ArrayList Fields(FieldTypeEnum type)
		{
			return (ArrayList)m_oFieldsByType[type];
		}

		public string[] ListFieldsForType(FieldTypeEnum type)
		{
			return (string[])Fields(type).ToArray(typeof(string));
		}

		/// <summary>
		/// The fields of the type but those at skipIndexes.
		/// </summary>
		public string[] ListFieldsForType(FieldTypeEnum type, int[] skipIndexes)
		{
			ArrayList list = new ArrayList();
			ArrayList fields = Fields(type);
			for (int i = 0; i < fields.Count; i++)
			{
				if (Array.IndexOf(skipIndexes, i) < 0)
					list.Add(fields[i]);
			}
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// The import fields of the type that may be written on existing people; notUpdated holds
		/// the indexes of the others.
		/// </summary>
		public string[] ListUpdatableFieldsForType(FieldTypeEnum type, out int[] notUpdated)
		{
			ArrayList skipped = new ArrayList();
			for (int i = 0; i < m_oUpdatable.Count; i++)
			{
				if (!(bool)m_oUpdatable[i])
					skipped.Add(i);
			}
			notUpdated = (int[])skipped.ToArray(typeof(int));
			return ListFieldsForType(type, notUpdated);
		}

		public bool Contains(FieldTypeEnum type, string field)
		{
			foreach (string name in Fields(type))
			{
				if (string.Compare(name, field, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The one key under which a person's value of a field is kept; the field's case doesn't
		/// matter.
		/// </summary>
		public string GetKeyForPersonTypeField(int personID, FieldTypeEnum type, string field)
		{
			return personID.ToString() + "|" + type.ToString() + "|" + field.ToLowerInvariant();
		}

		public void GetSourceApexFieldForLDAPTargetField(string ldapField, out FieldTypeEnum sourceType, out string sourceField)
		{
			object[] source = (object[])m_oSourcesByLDAPTarget[ldapField];
			if (source == null)
				throw new ApplicationException("No HR field is mapped to the LDAP field " + ldapField + ".");
			sourceType = (FieldTypeEnum)source[0];
			sourceField = (string)source[1];
		}
	}
}
