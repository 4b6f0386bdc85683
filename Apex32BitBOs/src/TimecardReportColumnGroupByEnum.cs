using System;

namespace Apex32BitBOs
{
	public enum TimecardReportColumnGroupByEnum
	{
		/// <summary>
		/// Numerically equal to TimecardReportColumnRadioEnum, which is cast to it: both day
		/// choices read as Day.
		/// </summary>
		Day = 0,
		Week = 1,
		Payroll = 2,
		Month = 3,
	}
}
