using System;
using System.Collections;

namespace WellaRia
{
	/// <summary>
	/// Consecutive payroll ranges, in date order.
	/// </summary>
	public class PayrollRanges
	{
		private ArrayList m_oStarts = new ArrayList();

		internal void Add(DateTime start)
		{
			m_oStarts.Add(start);
		}

		public DateTime[] ToStartArray()
		{
			return (DateTime[])m_oStarts.ToArray(typeof(DateTime));
		}
	}
}
