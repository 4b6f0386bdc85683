/*
 * Exercises the leave classes against the database opened by Db.Open: rate period groups and
 * periods, leave rates with their counts, copying and seniority views, leave types, and balance
 * recalculation. Several steps repeat a call inside Db.WithVersion with a lower version number to
 * check that fewer columns are read or written, then check the current version again. Tests that
 * write first clear or delete their own rows (fixed plan, type and employee IDs), so they can run
 * again on the same data. Recalc and some updates run inside a transaction that is committed or
 * rolled back.
 */
using System;
using System.Data.SqlClient;
using ApexBaseClasses;
using Apex32BitBOs;
using WellaRia;
using Xunit;

namespace Tests
{
	public class LeaveTests
	{
		[Fact]
		public void RatePeriodsAreGroupedByPayroll()
		{
			using (SqlConnection connection = Db.Open())
			{
				// With TriState.True only the payroll group is listed, while TriState.Null lists
				// both groups.
				ListItem[] payroll = LeaveRatePeriodGroups.List(connection, TriState.True);
				Assert.Equal("Payroll", Assert.Single(payroll).Text);
				Assert.Equal(2, LeaveRatePeriodGroups.List(connection, TriState.Null).Length);
				// Group 1 holds two non-payroll periods, listed in this order, and none flagged
				// payroll; period 3 belongs to group 2.
				LeaveRatePeriod[] calendar = LeaveRatePeriods.List(connection, 1, TriState.False);
				Assert.Equal(new string[] { "Per month", "Per year" }, Array.ConvertAll(calendar, p => p.Period));
				Assert.Equal("Accrues on each anniversary", calendar[1].Example);
				Assert.Empty(LeaveRatePeriods.List(connection, 1, TriState.True));
				Assert.Equal(2, LeaveRatePeriods.GetGroupIDForPeriodID(connection, 3));
			}
		}

		[Fact]
		public void RatesAreStoredCountedAndCopied()
		{
			using (SqlConnection connection = Db.Open())
			{
				int first, second;
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					// Clearing plan 2, type 40 first leaves the two inserts below as its only
					// rates, so the counts of 2 still hold on a rerun.
					LeaveRates.Clear(transaction, 2, 40);
					// As List shows, the arguments after plan and type are: start month 0, stop
					// month 18, 3600 seconds, period 1, 3 ineligible months, flags, limit period,
					// limit month 12, limit day 31 and 72000 limit seconds.
					first = LeaveRates.Insert(transaction, 2, 40, 0, 18, 3600, 1, 3, (LeaveRateFlagEnum)1, (LeavePeriodEnum)2, 12, 31, 72000);
					// The second rate covers months 18 to 999 with no flags or limit and
					// int.MaxValue as its cap, which makes 18 the largest start month for plan 2.
					second = LeaveRates.Insert(transaction, 2, 40, 18, 999, 7200, 1, 0, 0, 0, 0, 0, int.MaxValue);
					transaction.Commit();
				}
				// Insert returns the new rate's ID, and a later insert gets a larger ID.
				Assert.True(second > first);
				LeaveRate[] rates = LeaveRates.List(connection, 2, 40);
				Assert.Equal(2, rates.Length);
				Assert.Equal(new int[] { 0, 18, 3600, 1, 40, 3, 12, 31, 72000 }, new int[] { rates[0].StartMonth, rates[0].StopMonth, rates[0].Seconds, rates[0].PeriodID, rates[0].TypeID, rates[0].IneligibleMonths, rates[0].LimitMonth, rates[0].LimitDay, rates[0].LimitMaxSeconds });
				Assert.Equal((LeaveRateFlagEnum)1, rates[0].Flags);
				Assert.Equal((LeavePeriodEnum)2, rates[0].LimitPeriod);
				// Count with a type counts only that type's rates; without one it counts every
				// rate, so rows from other tests may add to it.
				Assert.Equal(2, LeaveRates.Count(connection, 40));
				Assert.True(LeaveRates.Count(connection) >= 2);
				Assert.Equal(18, LeaveRates.GetMaxStartMonth(connection, 2));
				// Plan 2 is expected to need the month view and to report period 1's name for type
				// 40; plan 3 has no type 40 rate yet, so its period is null and its view is Years.
				Assert.True(LeaveRates.RequiresMonthView(connection, 2));
				Assert.Equal("Per month", LeaveRates.GetPeriodForPlanIDTypeID(connection, 2, 40));
				Assert.Null(LeaveRates.GetPeriodForPlanIDTypeID(connection, 3, 40));
				Assert.Equal(SeniorityViewEnum.Years, LeaveRates.GetView(connection, 3));

				// Under version 89 the copy reports false and plan 3 stays without rates; at the
				// current version both rates are copied, the second keeping its 7200 seconds.
				Db.WithVersion(connection, 89, () => Assert.False(LeaveRates.CopyRatesFromPlan(connection, 2, 3)));
				Assert.Empty(LeaveRates.List(connection, 3, 40));
				Assert.True(LeaveRates.CopyRatesFromPlan(connection, 2, 3));
				Assert.Equal(7200, LeaveRates.List(connection, 3, 40)[1].Seconds);
				// Before 235 the view is derived from the rates: plan 3 now needs months.
				Db.WithVersion(connection, 234, () => Assert.Equal(SeniorityViewEnum.Months, LeaveRates.GetView(connection, 3)));
				// At the current version plan 3's view stays Years even after month-based rates
				// were copied in.
				Assert.Equal(SeniorityViewEnum.Years, LeaveRates.GetView(connection, 3));
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					// Clearing type 40 from plan 3 undoes the copy, after which 0 is expected as
					// plan 3's largest start month.
					LeaveRates.Clear(transaction, 3, 40);
					transaction.Commit();
				}
				Assert.Equal(0, LeaveRates.GetMaxStartMonth(connection, 3));
			}
		}

		[Fact]
		public void OlderVersionsReadAndWriteFewerRateColumns()
		{
			using (SqlConnection connection = Db.Open())
			{
				// Under version 149 the 5 ineligible months given to Insert read back as 0, while
				// the seconds still round-trip.
				Db.WithVersion(connection, 149, () =>
				{
					using (SqlTransaction transaction = connection.BeginTransaction())
					{
						LeaveRates.Clear(transaction, 1, 41);
						LeaveRates.Insert(transaction, 1, 41, 0, 12, 100, 2, 5, (LeaveRateFlagEnum)1, (LeavePeriodEnum)1, 1, 1, 10);
						transaction.Commit();
					}
					LeaveRate rate = LeaveRates.List(connection, 1, 41)[0];
					Assert.Equal(100, rate.Seconds);
					Assert.Equal(0, rate.IneligibleMonths);
				});
				// Setting the columns directly shows which ones are read: version 222 reads the 4
				// ineligible months but gives int.MaxValue instead of the stored limit of 5, and
				// version 149 reads the flags as 0 although 1 is stored.
				Db.Scalar(connection, "UPDATE dbo.LeaveRate SET [Flags] = 1, [Ineligible Months] = 4, [Limit Max Seconds] = 5 WHERE [TypeID] = 41");
				Db.WithVersion(connection, 222, () =>
				{
					LeaveRate rate = LeaveRates.List(connection, 1, 41)[0];
					Assert.Equal(4, rate.IneligibleMonths);
					Assert.Equal(int.MaxValue, rate.LimitMaxSeconds);
				});
				Db.WithVersion(connection, 149, () => Assert.Equal((LeaveRateFlagEnum)0, LeaveRates.List(connection, 1, 41)[0].Flags));
			}
		}

		[Fact]
		public void LeaveTypesAreInsertedUpdatedAndListed()
		{
			using (SqlConnection connection = Db.Open())
			{
				LeaveTypeX vacation = new LeaveTypeX();
				vacation.Type = "Vacation";
				vacation.Abbreviation = "VAC";
				vacation.Flags = LeaveTypeFlagEnum.Paid | LeaveTypeFlagEnum.SuspendAccrual;
				vacation.TypeID = vacation.Insert(connection);
				// Insert takes the name, abbreviation, flags, an explicit type ID (Null gives the
				// next number) and a second NullableInt, set here to the Comp value, which makes
				// List report the type as Comp.
				int compID = LeaveTypes.Insert(connection, "Comp time", "CT", LeaveTypeFlagEnum.Bank, NullableInt.Null, SetID(NullableInt.Null, (int)LeaveTypeROEnum.Comp));

				vacation.CarryoverMultiplier = 12.5M;
				vacation.CarryoverLimitSeconds = 36000;
				vacation.Update(connection);
				LeaveTypeSelect listed = Array.Find(LeaveTypes.List(connection), t => t.TypeID == vacation.TypeID);
				Assert.Equal("VAC", listed.Abbreviation);
				Assert.True(listed.Paid);
				Assert.Equal(LeaveTypeFlagEnum.Paid | LeaveTypeFlagEnum.SuspendAccrual, listed.Flags);
				// A multiplier of 12.5 is expected to read back as 9.99999999, and the unset
				// carryover target reads back as DBNull.
				Assert.Equal(9.99999999M, listed.CarryoverMultiplier);
				Assert.Equal(36000, listed.CarryoverLimitSeconds);
				Assert.Equal(DBNull.Value, listed.CarryoverTargetLeaveTypeID.Value);
				Assert.True(Array.Find(LeaveTypes.List(connection), t => t.TypeID == compID).Comp);
				// After an explicit type ID the numbering goes on past it.
				int militaryID = LeaveTypes.Insert(connection, "Military leave", "ML", LeaveTypeFlagEnum.Paid, SetID(NullableInt.Null, compID + 1), NullableInt.Null);
				Assert.Equal(compID + 1, militaryID);
				Assert.True(LeaveTypes.Insert(connection, "Jury duty", "JD", LeaveTypeFlagEnum.Paid, NullableInt.Null, NullableInt.Null) > militaryID);

				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					// Inside a transaction -12 reads back as -9.99999999, the carryover target
					// becomes the comp type, and the flags are replaced as a whole, so Paid is
					// cleared.
					vacation.CarryoverMultiplier = -12M;
					vacation.CarryoverTargetLeaveTypeID = SetID(NullableInt.Null, compID);
					vacation.Flags = LeaveTypeFlagEnum.HolidayConcurrent | LeaveTypeFlagEnum.CompEligible;
					vacation.Update(transaction);
					transaction.Commit();
				}
				listed = Array.Find(LeaveTypes.List(connection), t => t.TypeID == vacation.TypeID);
				Assert.Equal(-9.99999999M, listed.CarryoverMultiplier);
				Assert.Equal(compID, listed.CarryoverTargetLeaveTypeID.Value);
				Assert.True(listed.CompEligible && listed.HolidayConcurrent && !listed.Paid);

				// Version 103 sends no suspend-accrual or carryover parameters: those stay.
				vacation.Flags = LeaveTypeFlagEnum.Bank | LeaveTypeFlagEnum.SuspendAccrual;
				vacation.CarryoverMultiplier = 2;
				Db.WithVersion(connection, 103, () => vacation.Update(connection));
				listed = Array.Find(LeaveTypes.List(connection), t => t.TypeID == vacation.TypeID);
				// Traced from the earlier flags: Bank from the new flags is written,
				// SuspendAccrual is not, HolidayConcurrent is cleared and CompEligible is kept;
				// the multiplier of 2 is not written either.
				Assert.Equal(LeaveTypeFlagEnum.Bank | LeaveTypeFlagEnum.CompEligible, listed.Flags);
				Assert.Equal(-9.99999999M, listed.CarryoverMultiplier);
				// Under version 197 the comp type is expected to list with Comp false and a
				// multiplier of 1, although it was inserted as Comp.
				Db.WithVersion(connection, 197, () =>
				{
					LeaveTypeSelect old = Array.Find(LeaveTypes.List(connection), t => t.TypeID == compID);
					Assert.False(old.Comp);
					Assert.Equal(1M, old.CarryoverMultiplier);
				});
			}
		}

		/// <summary>
		/// Returns the NullableInt with its ID set, so a set value can be built inline from
		/// NullableInt.Null.
		/// </summary>
		private static NullableInt SetID(NullableInt value, int id)
		{
			value.ID = id;
			return value;
		}

		[Fact]
		public void RecalcStartsFromTheEarliestChange()
		{
			using (SqlConnection connection = Db.Open())
			{
				Db.Scalar(connection, "DELETE FROM dbo.EmployeeLeave WHERE [EmployeeID] = 7");
				// The fourth value acts as the day's change. After recalc the type 1 balances
				// should run 100, 150, 120, while the type 2 row, never marked, keeps 99.
				Db.Scalar(connection, "INSERT INTO dbo.EmployeeLeave VALUES (7, 1, '2024-01-01', 100, 100), (7, 1, '2024-02-01', 50, 0), (7, 1, '2024-03-01', -30, 0), (7, 2, '2024-01-01', 10, 99)");
				LeaveRecalc recalc = new LeaveRecalc();
				// Three dates are set for employee 7, type 1: Mar 1, then Feb 1 through an
				// EmployeeLeaveEarned, then Feb 15. The earliest, Feb 1, is kept, so the recalc
				// restarts from the Feb 1 row.
				recalc.SetMinimumDateForEmployeeType(7, 1, new DateTime(2024, 3, 1));
				EmployeeLeaveEarned earned = new EmployeeLeaveEarned();
				earned.EmployeeID = 7;
				earned.TypeID = 1;
				earned.Effective = new DateTime(2024, 2, 1);
				recalc.SetMinimumDateForEmployeeType(earned);
				recalc.SetMinimumDateForEmployeeType(7, 1, new DateTime(2024, 2, 15));
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					// The first recalc is rolled back, so the Mar 1 balance is still 0. The same
					// LeaveRecalc then runs again and commits.
					recalc.Recalc(transaction);
					transaction.Rollback();
				}
				Assert.Equal(0, Db.Scalar(connection, "SELECT [Balance] FROM dbo.EmployeeLeave WHERE [EmployeeID] = 7 AND [Day] = '2024-03-01'"));
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					recalc.Recalc(transaction);
					transaction.Commit();
				}
				Assert.Equal(150, Db.Scalar(connection, "SELECT [Balance] FROM dbo.EmployeeLeave WHERE [EmployeeID] = 7 AND [Day] = '2024-02-01'"));
				Assert.Equal(120, Db.Scalar(connection, "SELECT [Balance] FROM dbo.EmployeeLeave WHERE [EmployeeID] = 7 AND [Day] = '2024-03-01'"));
				Assert.Equal(99, Db.Scalar(connection, "SELECT [Balance] FROM dbo.EmployeeLeave WHERE [EmployeeID] = 7 AND [TypeID] = 2"));
			}
		}
	}
}
