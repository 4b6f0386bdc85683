using System;
using System.Data;

namespace ApexBaseClasses
{
	/// <summary>
	/// An int that may be null. Null hands out a new instance on every read, because callers set
	/// ID on what they got from it.
	/// </summary>
	[Serializable]
	public class NullableInt
	{
		#region Instance Data
		private int m_iID;
		private bool m_fNull = true;
		#endregion
		#region Properties
		public static NullableInt Null
		{
			get { return new NullableInt(); }
		}
		/// <summary>
		/// Setting ID makes the value non-null.
		/// </summary>
		public int ID
		{
			get { return m_iID; }
			set
			{
				m_iID = value;
				m_fNull = false;
			}
		}
		/// <summary>
		/// The int, or DBNull.Value when null, ready for a SqlParameter.
		/// </summary>
		public object Value
		{
			get
			{
				if (m_fNull)
					return DBNull.Value;
				return m_iID;
			}
		}
		#endregion
		#region Methods
		public void Read(IDataReader reader, int ordinal)
		{
			if (reader.IsDBNull(ordinal))
			{
				m_iID = 0;
				m_fNull = true;
			}
			else
				this.ID = reader.GetInt32(ordinal);
		}
		public string ToString(string nullText)
		{
			if (m_fNull)
				return nullText;
			return m_iID.ToString();
		}
		#endregion
	}
}
