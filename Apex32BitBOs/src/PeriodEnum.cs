using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum PeriodEnum
	{
		/// <summary>
		/// Eleven bits; a payroll period ID carries one of them in its low bits.
		/// </summary>
		Hourly = 0x0001,
		Daily = 0x0002,
		Weekly = 0x0004,
		Biweekly = 0x0008,
		Semimonthly = 0x0010,
		Monthly = 0x0020,
		BiMonthly = 0x0040,
		Quarterly = 0x0080,
		SemiAnnual = 0x0100,
		Annual = 0x0200,
		Biannual = 0x0400,
	}
}
