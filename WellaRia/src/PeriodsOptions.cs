using System;

namespace WellaRia
{
	public partial class Periods
	{
		/// <summary>
		/// The dates an option stands for as of today; Stop is the option's last day.
		/// payrollStartingDates are consecutive payroll range starts in date order, and
		/// firstWeekDay is the day a work week starts on.
		/// </summary>
		public static PeriodOption GetPeriodFromOption(DateTime[] payrollStartingDates, PeriodOptionEnum option, DayOfWeek firstWeekDay)
		{
			DateTime today = DateTime.Today;
			PeriodOption result = new PeriodOption();
			result.Option = option;
			switch (option)
			{
				case PeriodOptionEnum.Everything:
					result.Start = DateTime.MinValue;
					result.Stop = DateTime.MaxValue;
					result.Text = "Everything";
					break;
				case PeriodOptionEnum.YearToDate:
					result.Start = new DateTime(today.Year, 1, 1);
					result.Stop = today;
					result.Text = "Year to date";
					break;
				case PeriodOptionEnum.LastMonth:
					result.Start = new DateTime(today.Year, today.Month, 1).AddMonths(-1);
					result.Stop = result.Start.AddMonths(1).AddDays(-1);
					result.Text = "Last month";
					break;
				case PeriodOptionEnum.ThisWeek:
					result.Start = today.AddDays(-(((int)today.DayOfWeek - (int)firstWeekDay + 7) % 7));
					result.Stop = result.Start.AddDays(6);
					result.Text = "This week";
					break;
				case PeriodOptionEnum.ThisPayroll:
					// The last range starting on or before today runs to the day before the next
					// start; without a later start it is known only up to today.
					result.Start = today;
					result.Stop = today;
					for (int i = 0; i < payrollStartingDates.Length && payrollStartingDates[i] <= today; i++)
					{
						result.Start = payrollStartingDates[i];
						result.Stop = (i + 1 < payrollStartingDates.Length) ? payrollStartingDates[i + 1].AddDays(-1) : today;
					}
					result.Text = "This payroll";
					break;
				default:
					throw new ApplicationException("Case not handeled " + option.ToString());
			}
			return result;
		}
	}
}
