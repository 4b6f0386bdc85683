/*
 * Serializable period selection for timecard reports. It holds a grouping choice and a date stored
 * as a day offset from today, so the saved selection moves with the current date. GroupBy2 turns
 * the radio choice into the group-by enum, and GetStartDatesForPayrollSelection queries payroll
 * ranges only when that result is Payroll.
 */
using System;
using System.Data.SqlClient;
using ApexBaseClasses;
using Apex32BitBOs ;

namespace WellaRia
{
	[Serializable]
	public class GroupByPeriodSelection
	{
		public int WorkWeek;
		/// <summary>
		/// The initializer runs when the instance is constructed, so this is the year that was
		/// current at construction.
		/// </summary>
		public int WorkWeekYear = System.DateTime.Today.Year;
		public TimecardReportColumnRadioEnum GroupBy = TimecardReportColumnRadioEnum.Week;
		public int Days = 0;
		/// <summary>
		/// Days between today and the chosen date. Date adds this back to today's date on each
		/// read.
		/// </summary>
		private int m_iDifference = 0;
		#region Properties
		public TimecardReportColumnGroupByEnum GroupBy2
		{
			get
			{
				// DayPayroll maps to Day. Every other value is cast by its underlying number.
				if (this.GroupBy == TimecardReportColumnRadioEnum.DayPayroll)
					return TimecardReportColumnGroupByEnum.Day;
				return (TimecardReportColumnGroupByEnum) this.GroupBy;
			}
		}
		public System.DateTime Date
		{
			get
			{
				return System.DateTime.Today.AddDays(m_iDifference);
			}
			set
			{
				// The cast truncates toward zero. A date 3 days ahead at 06:00 gives 3.25 and
				// stores 3, so Date returns midnight of that day. Yesterday at noon gives -0.5 and
				// stores 0, which becomes today.
				m_iDifference = (int) value.Subtract(System.DateTime.Today).TotalDays;
			}
		}
		#endregion
		#region Methods
		public System.DateTime[] GetStartDatesForPayrollSelection(string connectionString)
		{
			System.DateTime[] result;
			SqlConnection openConnection;

			result = null;
			// Any other grouping returns null.
			if (GroupBy2 == TimecardReportColumnGroupByEnum.Payroll)
			{
				using (openConnection = ApexBaseClasses.Data.OpenConnection(connectionString))
				{
					// Requests payroll ranges starting from Date with arguments 0 and 13 and keeps
					// only their start dates. The using block disposes the connection after the
					// query.
					result = Company.SelectPayrollRanges(openConnection, this.Date, 0, 13).ToStartArray();
				}
			}
			return result;
		}
		#endregion
	}
}
