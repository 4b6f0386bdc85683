/*
 * Checks the period options computed from a given array of payroll start dates, so no database is
 * needed. It also checks period adjectives, payroll period IDs and the group-by selection. Dates
 * are taken relative to DateTime.Today, so each expected value is built from today rather than
 * fixed.
 */
using System;
using Apex32BitBOs;
using WellaRia;
using Xunit;

namespace Tests
{
	public class PeriodTests
	{
		[Fact]
		public void EnumeratePeriodOptionsGivesEachOptionItsDates()
		{
			DateTime today = DateTime.Today;
			// Payroll starts are 14 days apart around today, so today falls in the period from -6
			// to +7, the day before the +8 start.
			DateTime[] payroll = new DateTime[] { today.AddDays(-20), today.AddDays(-6), today.AddDays(8), today.AddDays(22) };
			PeriodOption[] options = Periods.EnumeratePeriodOptions(payroll, DayOfWeek.Monday);
			// There is one option for each PeriodOptionEnum value; Everything spans MinValue to
			// MaxValue, and year-to-date ends today.
			Assert.Equal(Enum.GetValues(typeof(PeriodOptionEnum)).Length, options.Length);
			PeriodOption everything = Array.Find(options, o => o.Option == PeriodOptionEnum.Everything);
			Assert.Equal(DateTime.MinValue, everything.Start);
			Assert.Equal(DateTime.MaxValue, everything.Stop);
			PeriodOption ytd = Array.Find(options, o => o.Option == PeriodOptionEnum.YearToDate);
			Assert.Equal(new DateTime(today.Year, 1, 1), ytd.Start);
			Assert.Equal(today, ytd.Stop);
			PeriodOption lastMonth = Array.Find(options, o => o.Option == PeriodOptionEnum.LastMonth);
			Assert.Equal(1, lastMonth.Start.Day);
			// Last month starts on the 1st, one month before the first of this month, and ends the
			// day before it.
			Assert.Equal(lastMonth.Start.AddMonths(1), today.AddDays(1 - today.Day));
			Assert.Equal(lastMonth.Start.AddMonths(1).AddDays(-1), lastMonth.Stop);
			PeriodOption week = Array.Find(options, o => o.Option == PeriodOptionEnum.ThisWeek);
			Assert.Equal(DayOfWeek.Monday, week.Start.DayOfWeek);
			// This week starts on the Monday passed in and runs seven days that include today.
			Assert.True(week.Start <= today && today <= week.Stop && week.Stop == week.Start.AddDays(6));
			PeriodOption payrollOption = Array.Find(options, o => o.Option == PeriodOptionEnum.ThisPayroll);
			Assert.Equal(today.AddDays(-6), payrollOption.Start);
			Assert.Equal(today.AddDays(7), payrollOption.Stop);
			// AppendPeriod2 adds the separator and the option's name, but for Everything it leaves
			// the text alone.
			Assert.Equal("Report - This payroll", payrollOption.AppendPeriod2("Report", " - "));
			Assert.Equal("Report", everything.AppendPeriod2("Report", " - "));
		}

		[Fact]
		public void ThisPayrollWithoutLaterStartRunsToToday()
		{
			DateTime today = DateTime.Today;
			// With one start 3 days ago and none later, this payroll ends today; with its only
			// start in the future, it starts today.
			PeriodOption option = Periods.GetPeriodFromOption(new DateTime[] { today.AddDays(-3) }, PeriodOptionEnum.ThisPayroll, DayOfWeek.Sunday);
			Assert.Equal(today.AddDays(-3), option.Start);
			Assert.Equal(today, option.Stop);
			option = Periods.GetPeriodFromOption(new DateTime[] { today.AddDays(3) }, PeriodOptionEnum.ThisPayroll, DayOfWeek.Sunday);
			Assert.Equal(today, option.Start);
			// An option outside the enum throws ApplicationException.
			Assert.Throws<ApplicationException>(() => Periods.GetPeriodFromOption(new DateTime[0], (PeriodOptionEnum)99, DayOfWeek.Sunday));
		}

		[Fact]
		public void PeriodOptionIsFoundByItsStartDate()
		{
			DateTime today = DateTime.Today;
			DateTime[] payroll = new DateTime[] { today.AddDays(-9), today.AddDays(5) };
			// A date equal to an option's start finds that option: -9 is this payroll's start and
			// MinValue is Everything's, while a date matching none gives the default.
			Assert.Equal(PeriodOptionEnum.ThisPayroll, Periods.GetPeriodOptionEnumFromDate(payroll, today.AddDays(-9), DayOfWeek.Sunday, PeriodOptionEnum.Everything));
			Assert.Equal(PeriodOptionEnum.Everything, Periods.GetPeriodOptionEnumFromDate(payroll, DateTime.MinValue, DayOfWeek.Sunday, PeriodOptionEnum.LastMonth));
			Assert.Equal(PeriodOptionEnum.LastMonth, Periods.GetPeriodOptionEnumFromDate(payroll, new DateTime(1990, 5, 5), DayOfWeek.Sunday, PeriodOptionEnum.LastMonth));
		}

		[Fact]
		public void PeriodNamesAndPayrollIDs()
		{
			Assert.Equal("Semiannual", Periods.GetAdjective(PeriodEnum.SemiAnnual));
			Assert.Equal("Biannual", Periods.GetAdjective(PeriodEnum.Biannual));
			Assert.Equal("Weekly", Periods.GetAdjective(PeriodEnum.Weekly));
			// The period in a payroll period ID is still found with 0x3000 set alongside it.
			Assert.Equal(PeriodEnum.Biweekly, Periods.GetPeriodEnumFromPayrollPeriodID(0x3000 | (int)PeriodEnum.Biweekly));
		}

		[Fact]
		public void GroupBySelectionKeepsDayOffsetAndReadsDayPayrollAsDay()
		{
			GroupByPeriodSelection selection = new GroupByPeriodSelection();
			// A time of 20:00 three days ago is expected to read back as midnight two days ago,
			// and a copy made through SettingsTests.RoundTrip still reads that day.
			selection.Date = DateTime.Today.AddDays(-3).AddHours(20);
			Assert.Equal(DateTime.Today.AddDays(-2), selection.Date);
			GroupByPeriodSelection copy = SettingsTests.RoundTrip(selection);
			Assert.Equal(DateTime.Today.AddDays(-2), copy.Date);
			// GroupBy2 is Week by default; DayPayroll maps to Day and Payroll to Payroll.
			Assert.Equal(TimecardReportColumnGroupByEnum.Week, selection.GroupBy2);
			selection.GroupBy = TimecardReportColumnRadioEnum.DayPayroll;
			Assert.Equal(TimecardReportColumnGroupByEnum.Day, selection.GroupBy2);
			selection.GroupBy = TimecardReportColumnRadioEnum.Payroll;
			Assert.Equal(TimecardReportColumnGroupByEnum.Payroll, selection.GroupBy2);
			selection.GroupBy = TimecardReportColumnRadioEnum.Month;
			// Only payroll grouping gives start dates; with Month the result is null.
			Assert.Null(selection.GetStartDatesForPayrollSelection("Server=127.0.0.1,1;"));
		}
	}
}
