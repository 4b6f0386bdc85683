/*
 * Checks the period list and payroll calendar read from the database opened by Db.Open, and the
 * period options and payroll grouping built from that calendar. The payroll calendar in the test
 * data is expected to run in 14-day periods from Jan 1 2024, and the expected starts below are
 * computed from that. One test repeats the lookups under Db.WithVersion with version 94, where the
 * full-time equivalents come out differently.
 */
using System;
using System.Data.SqlClient;
using ApexBaseClasses;
using Apex32BitBOs;
using WellaRia;
using Xunit;

namespace Tests
{
	public class PeriodDbTests
	{
		[Fact]
		public void PeriodsComeFromTheDatabase()
		{
			using (SqlConnection connection = Db.Open())
			{
				Period[] periods = Periods.List(connection);
				Assert.Equal(11, periods.Length);
				Period biweekly = Array.Find(periods, p => p.PeriodID == PeriodEnum.Biweekly);
				Assert.Equal("Biweekly", biweekly.PeriodText);
				// 288000 seconds is 80 hours for a biweekly period.
				Assert.Equal(288000, biweekly.Seconds);
				Assert.Equal(1, biweekly.FTEM);
				// List items come with Hourly first, keyed by the period value.
				IListItem[] items = Periods.ListAsListItems(connection);
				Assert.Equal((int)PeriodEnum.Hourly, items[0].Key);
				Assert.Equal("Hourly", items[0].Text);
				Period quarterly = Periods.Select(connection, PeriodEnum.Quarterly);
				Assert.Equal(0, quarterly.FTEB);
				Assert.Equal("Quarterly", quarterly.PeriodText);
				// A period ID not in the table throws ApplicationException, both at this version
				// and at 94.
				Assert.Throws<ApplicationException>(() => Periods.Select(connection, (PeriodEnum)0x800));
			}
		}

		[Fact]
		public void OlderDatabasesDeriveFullTimeEquivalents()
		{
			using (SqlConnection connection = Db.Open())
			{
				Db.WithVersion(connection, 94, () =>
				{
					// Under version 94, daily is expected to have FTEM 0 and FTEB 1, and Annual
					// reads as Annually.
					Period daily = Array.Find(Periods.List(connection), p => p.PeriodID == PeriodEnum.Daily);
					Assert.Equal(0, daily.FTEM);
					Assert.Equal(1, daily.FTEB);
					Assert.Equal(0, Periods.Select(connection, PeriodEnum.Quarterly).FTEB);
					Assert.Equal("Annually", Periods.Select(connection, PeriodEnum.Annual).PeriodText);
					Assert.Throws<ApplicationException>(() => Periods.Select(connection, (PeriodEnum)0x800));
				});
			}
		}

		[Fact]
		public void PayrollPeriodNumberAndOptionsFollowThePayrollCalendar()
		{
			using (SqlConnection connection = Db.Open())
			{
				DateTime basis;
				// Feb 1 2024 is payroll period number 2, with Jan 1 2024 as its basis; a date
				// before the calendar gives -1.
				Assert.Equal(2, Periods.GetPayrollPeriodNumber(connection, new DateTime(2024, 2, 1), out basis));
				Assert.Equal(new DateTime(2024, 1, 1), basis);
				Assert.Equal(-1, Periods.GetPayrollPeriodNumber(connection, new DateTime(2023, 12, 31)));

				DateTime today = DateTime.Today;
				// The start of the 14-day period that holds today. For example, on Feb 5 2024, 35
				// days in, floor(35 / 14) = 2 gives Jan 29, and the stop is Feb 11.
				DateTime start = new DateTime(2024, 1, 1).AddDays(14 * Math.Floor((today - new DateTime(2024, 1, 1)).TotalDays / 14));
				PeriodOption payroll = Periods.GetPeriodFromOption(connection, PeriodOptionEnum.ThisPayroll, DayOfWeek.Monday);
				Assert.Equal(start, payroll.Start);
				Assert.Equal(start.AddDays(13), payroll.Stop);
				PeriodOption[] options = Periods.EnumeratePeriodOptions(connection, DayOfWeek.Monday);
				Assert.Equal(payroll.Start, Array.Find(options, o => o.Option == PeriodOptionEnum.ThisPayroll).Start);
				// Another option may start on the same day and come first.
				PeriodOptionEnum found = Periods.GetPeriodOptionEnumFromDate(connection, start, DayOfWeek.Monday, PeriodOptionEnum.Everything);
				Assert.Equal(start, Array.Find(options, o => o.Option == found).Start);
				// A date that starts no option gives back the default passed in.
				Assert.Equal(PeriodOptionEnum.LastMonth, Periods.GetPeriodOptionEnumFromDate(connection, new DateTime(1999, 1, 2), DayOfWeek.Monday, PeriodOptionEnum.LastMonth));
			}
		}

		[Fact]
		public void PayrollGroupingGivesThirteenStartDates()
		{
			GroupByPeriodSelection selection = new GroupByPeriodSelection();
			selection.GroupBy = TimecardReportColumnRadioEnum.Payroll;
			selection.Date = new DateTime(2024, 1, 20);
			// With Jan 20 2024, the first start is Jan 15, the payroll start at or before it, and
			// 12 further steps of 14 days end at Jul 1; DayPayroll grouping gives null.
			DateTime[] starts = selection.GetStartDatesForPayrollSelection(Db.ConnectionString);
			Assert.Equal(13, starts.Length);
			Assert.Equal(new DateTime(2024, 1, 15), starts[0]);
			Assert.Equal(new DateTime(2024, 7, 1), starts[12]);
			selection.GroupBy = TimecardReportColumnRadioEnum.DayPayroll;
			Assert.Null(selection.GetStartDatesForPayrollSelection(Db.ConnectionString));
		}
	}
}
