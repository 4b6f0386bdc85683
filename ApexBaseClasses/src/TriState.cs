using System;

namespace ApexBaseClasses
{
	/// <summary>
	/// True, false or null (not known, or both). Instances never change, so the three values can
	/// be shared.
	/// </summary>
	[Serializable]
	public class TriState
	{
		#region Instance Data
		public static readonly TriState True = new TriState(1);
		public static readonly TriState False = new TriState(0);
		public static readonly TriState Null = new TriState(-1);
		private int m_iState;
		#endregion
		#region Methods
		private TriState(int state)
		{
			m_iState = state;
		}
		public bool IsTrue()
		{
			return m_iState == 1;
		}
		/// <summary>
		/// The bit a stored procedure takes: true, false or DBNull.Value.
		/// </summary>
		internal object Value
		{
			get
			{
				if (m_iState < 0)
					return DBNull.Value;
				return m_iState == 1;
			}
		}
		public override string ToString()
		{
			if (m_iState < 0)
				return "Null";
			return IsTrue().ToString();
		}
		#endregion
	}
}
