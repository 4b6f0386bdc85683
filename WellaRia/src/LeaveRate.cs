/*
 * Reads and writes leave accrual rates and their period lookups through stored procedures, using
 * an open connection or transaction that the caller supplies, and batches leave recalculations.
 * Each list method runs a procedure and resolves column ordinals once per result set with a nested
 * ordinals helper. It then copies each row into a plain data object and returns a typed array. The
 * server version from Company.GetServerVersion decides which columns are read and which parameters
 * are sent, so the same code works against older schemas. LeaveRecalc collects the earliest
 * effective date per employee and leave type, then runs one recalculation per pair inside a
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;
using Apex32BitBOs;

namespace WellaRia
{
	/// <summary>
	/// Returns the rate period groups as list items keyed by GroupID, with Group as the text;
	/// payroll is passed to the procedure unchanged.
	/// </summary>
	public class LeaveRatePeriodGroups
	{
		static public ListItem[] List(SqlConnection openConnection, TriState payroll)
		{
			IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, @"spLeaveRatePeriodGroupList", @"@payroll", payroll);
			return ListItems.List(reader, "Group", "GroupID");
		}
	}

	/// <summary>
	/// One row of spLeaveRatePeriodList, copied field by field by LeaveRatePeriodOrdinals.
	/// </summary>
	public class LeaveRatePeriod
	{
		public int PeriodID;
		public int GroupID;
		public string Period;
		public string Example;
	}

	public class LeaveRatePeriods
	{
		static public int GetGroupIDForPeriodID(SqlConnection openConnection, int periodID)
		{
			return Data.ExecuteCommandReturnInt(openConnection, @"spLeaveRatePeriodGetGroupID", @"@period_id", periodID, @"@group_id");
		}

		/// <summary>
		/// Resolves each column position once per result set so the row loop reads by index instead
		/// of by name; GetOrdinal throws if a column is absent, so these strings must match the
		/// procedure's column names exactly.
		/// </summary>
		private sealed class LeaveRatePeriodOrdinals
		{
			private int m_iPeriodIDOrdinal;
			private int m_iGroupIDOrdinal;
			private int m_iPeriodOrdinal;
			private int m_iExampleOrdinal;

			public LeaveRatePeriodOrdinals(IDataReader reader)
			{
				m_iPeriodIDOrdinal = reader.GetOrdinal("PeriodID");
				m_iGroupIDOrdinal = reader.GetOrdinal("GroupID");
				m_iPeriodOrdinal = reader.GetOrdinal("Period");
				m_iExampleOrdinal = reader.GetOrdinal("Example");
			}

			/// <summary>
			/// GetString and GetInt32 throw on a NULL value, so every column must be non-null in
			/// every row or the whole list fails.
			/// </summary>
			public void FillObjectFromReader(LeaveRatePeriod Period, IDataReader reader)
			{
				Period.Period = reader.GetString(m_iPeriodOrdinal);
				Period.GroupID = reader.GetInt32(m_iGroupIDOrdinal);
				Period.PeriodID = reader.GetInt32(m_iPeriodIDOrdinal);
				Period.Example = reader.GetString(m_iExampleOrdinal);
			}
		}

		/// <summary>
		/// An empty result gives an empty array. A failure while reading rows is rethrown as
		/// ApplicationException carrying groupID and payroll, with the original as inner exception.
		/// The reader is closed in every case. The procedure call itself sits outside the try, so
		/// errors raised there are not wrapped.
		/// </summary>
		static public LeaveRatePeriod[] List(SqlConnection openConnection, int groupID, TriState payroll)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();

			IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, @"spLeaveRatePeriodList", @"@group_id", groupID, @"@payroll", payroll);
			try
			{
				LeaveRatePeriodOrdinals ordinals = new LeaveRatePeriodOrdinals(reader);

				while (reader.Read())
				{
					LeaveRatePeriod Period = new LeaveRatePeriod();
					ordinals.FillObjectFromReader(Period, reader);

					list.Add(Period);
				}
			}
			catch (Exception e)
			{
				throw new ApplicationException("GroupID=" + groupID.ToString() + ".Payroll=" + payroll.ToString() + ".", e);
			}
			finally
			{
				reader.Close();
			}
			// ToArray(Type) builds a LeaveRatePeriod[] rather than object[], so the cast succeeds.
			return (LeaveRatePeriod[])list.ToArray(typeof(LeaveRatePeriod));
		}
	}

	/// <summary>
	/// One accrual rate row; fields the server version does not supply keep their defaults: Flags,
	/// LimitPeriod, IneligibleMonths, LimitMonth and LimitDay zero, LimitMaxSeconds Int32.MaxValue.
	/// </summary>
	public class LeaveRate
	{
		public int StartMonth;
		public int StopMonth;
		public int Seconds;
		public int PeriodID;
		public int TypeID;
		public int IneligibleMonths;
		public LeaveRateFlagEnum Flags;
		public LeavePeriodEnum LimitPeriod;
		public int LimitMonth;
		public int LimitDay;
		/// <summary>
		/// This default stands whenever the server is below version 223, because no limit column is
		/// read then.
		/// </summary>
		public int LimitMaxSeconds = Int32.MaxValue;
	}

	public class LeaveRates
	{
		/// <summary>
		/// A -1 ordinal marks a column that the server version does not return, and
		/// FillObjectFromReader skips that field.
		/// </summary>
		private sealed class LeaveRateOrdinals
		{
			private int m_iStartMonthOrdinal;
			private int m_iStopMonthOrdinal;
			private int m_iSecondsOrdinal;
			private int m_iPeriodIDOrdinal;
			private int m_iTypeIDOrdinal;
			private int m_iFlagsOrdinal;
			private int m_iIneligibleMonthsOrdinal;
			private int m_iLimitPeriodOrdinal;
			private int m_iLimitMonthOrdinal;
			private int m_iLimitDayOrdinal;
			private int m_iLimitMaxSecondsOrdinal;

			public LeaveRateOrdinals(IDataReader reader, int version)
			{
				m_iStartMonthOrdinal = reader.GetOrdinal(@"Start Month");
				m_iStopMonthOrdinal = reader.GetOrdinal(@"Stop Month");
				m_iSecondsOrdinal = reader.GetOrdinal("Seconds");
				m_iPeriodIDOrdinal = reader.GetOrdinal("PeriodID");
				m_iTypeIDOrdinal = reader.GetOrdinal("TypeID");
				// Example: version 200 resolves Flags and Ineligible Months but sets all four
				// limit ordinals to -1; version 223 or higher resolves all eleven columns; below
				// 150 only the first five are read.
				if (version >= 150)
				{
					m_iFlagsOrdinal = reader.GetOrdinal("Flags");
					m_iIneligibleMonthsOrdinal = reader.GetOrdinal(@"Ineligible Months");
				}
				else
				{
					m_iFlagsOrdinal = -1;
					m_iIneligibleMonthsOrdinal = -1;
				}
				if (version >= 223)
				{
					m_iLimitPeriodOrdinal = reader.GetOrdinal(@"LimitPeriodID");
					m_iLimitMonthOrdinal = reader.GetOrdinal(@"Limit Month");
					m_iLimitDayOrdinal = reader.GetOrdinal(@"Limit Day");
					m_iLimitMaxSecondsOrdinal = reader.GetOrdinal(@"Limit Max Seconds");
				}
				else
				{
					m_iLimitPeriodOrdinal = -1;
					m_iLimitMonthOrdinal = -1;
					m_iLimitDayOrdinal = -1;
					m_iLimitMaxSecondsOrdinal = -1;
				}
			}

			/// <summary>
			/// Always reads the five base columns and reads each gated column only when its ordinal
			/// is not -1.
			/// </summary>
			public void FillObjectFromReader(LeaveRate item, IDataReader reader)
			{
				item.Seconds = reader.GetInt32(m_iSecondsOrdinal);
				item.StartMonth = reader.GetInt32(m_iStartMonthOrdinal);
				item.StopMonth = reader.GetInt32(m_iStopMonthOrdinal);
				item.PeriodID = reader.GetInt32(m_iPeriodIDOrdinal);
				item.TypeID = reader.GetInt32(m_iTypeIDOrdinal);
				if (m_iFlagsOrdinal >= 0)
					item.Flags = (LeaveRateFlagEnum)reader.GetInt32(m_iFlagsOrdinal);
				if (m_iIneligibleMonthsOrdinal >= 0)
					item.IneligibleMonths = reader.GetInt32(m_iIneligibleMonthsOrdinal);
				if (m_iLimitPeriodOrdinal >= 0)
					item.LimitPeriod = (LeavePeriodEnum)reader.GetInt32(m_iLimitPeriodOrdinal);
				if (m_iLimitMonthOrdinal >= 0)
					item.LimitMonth = reader.GetInt32(m_iLimitMonthOrdinal);
				if (m_iLimitDayOrdinal >= 0)
					item.LimitDay = reader.GetInt32(m_iLimitDayOrdinal);
				if (m_iLimitMaxSecondsOrdinal >= 0)
					item.LimitMaxSeconds = reader.GetInt32(m_iLimitMaxSecondsOrdinal);
			}
		}

		static public SeniorityViewEnum GetView(SqlConnection openConnection, int planID)
		{
			if (Company.GetServerVersion(openConnection) < 235)
			{
				bool requiresMonthView = RequiresMonthView(openConnection, planID);
				if (requiresMonthView)
					return SeniorityViewEnum.Months;
				return SeniorityViewEnum.Years;
			}
			return (SeniorityViewEnum)Data.ExecuteCommandReturnInt(openConnection, @"spLeaveRateGetView", @"@plan_id", planID, @"@view");
		}

		static public string GetPeriodForPlanIDTypeID(SqlConnection openConnection, int planID, int typeID)
		{
			return Data.ExecuteCommandReturnString(openConnection, @"spLeaveRateGetPeriod", @"@plan_id", planID, @"@type_id", typeID, @"@period");
		}

		static public int Count(SqlConnection openConnection)
		{
			return myCount(openConnection, DBNull.Value);
		}

		static public int Count(SqlConnection openConnection, int typeID)
		{
			return myCount(openConnection, typeID);
		}

		static private int myCount(SqlConnection openConnection, object typeID)
		{
			return Data.ExecuteCommandIntReturnInt(openConnection, @"spLeaveRateCount", @"@type_id", typeID, @"@count");
		}

		/// <summary>
		/// Rows are read as in LeaveRatePeriods.List, but errors are not wrapped. The server
		/// version is fetched before the reader opens, since a second command on the same
		/// connection while a reader is open normally fails unless multiple active result sets are
		/// enabled.
		/// </summary>
		static public LeaveRate[] List(SqlConnection openConnection, int planID, int typeID)
		{
			int version = Company.GetServerVersion(openConnection);
			System.Collections.ArrayList list = new System.Collections.ArrayList();

			IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, @"spLeaveRateList", @"@plan_id", planID, @"@type_id", typeID);
			try
			{
				LeaveRateOrdinals ordinals = new LeaveRateOrdinals(reader, version);
				while (reader.Read())
				{
					LeaveRate rate = new LeaveRate();
					ordinals.FillObjectFromReader(rate, reader);
					list.Add(rate);
				}
			}
			finally
			{
				reader.Close();
			}

			return (LeaveRate[])list.ToArray(typeof(LeaveRate));
		}

		/// <summary>
		/// Runs in the caller's transaction, so it commits or rolls back together with any Insert
		/// made on that same transaction.
		/// </summary>
		static public void Clear(SqlTransaction transaction, int planID, int typeID)
		{
			Data.ExecuteCommand(transaction, @"spLeaveRateClear", @"@plan_id", planID, @"@type_id", typeID);
		}

		static public int Insert(SqlTransaction transaction, int planID, int typeID, int startMonth, int stopMonth, int seconds, int periodID, int ineligibleMonths, LeaveRateFlagEnum flags, LeavePeriodEnum limitPeriodID, int limitMonth, int limitDay, int limitMaxSeconds)
		{
			int version = Company.GetServerVersion(transaction);
			SqlCommand command = Data.CreateSqlCommand(@"spLeaveRateInsert", transaction);
			SqlParameterCollection parameters = command.Parameters;
			parameters.Add(@"@plan_id", SqlDbType.Int).Value = planID;
			parameters.Add(@"@type_id", SqlDbType.Int).Value = typeID;
			parameters.Add(@"@start_month", SqlDbType.Int).Value = startMonth;
			parameters.Add(@"@stop_month", SqlDbType.Int).Value = stopMonth;
			parameters.Add(@"@seconds", SqlDbType.Int).Value = seconds;
			parameters.Add(@"@period_id", SqlDbType.Int).Value = periodID;
			if (version >= 150)
				parameters.Add(@"@flags", SqlDbType.Int).Value = (int)flags;
			if (version >= 150)
				parameters.Add(@"@ineligible_months", SqlDbType.Int).Value = ineligibleMonths;
			if (version >= 223)
			{
				parameters.Add(@"@limit_period_id", SqlDbType.Int).Value = (int)limitPeriodID;
				parameters.Add(@"@limit_month", SqlDbType.Int).Value = limitMonth;
				parameters.Add(@"@limit_day", SqlDbType.Int).Value = limitDay;
				parameters.Add(@"@limit_max_seconds", SqlDbType.Int).Value = limitMaxSeconds;
			}

			// The output value is readable only after ExecuteNonQuery has run.
			SqlParameter parmReturn = parameters.Add(@"@rate_id", SqlDbType.Int);
			parmReturn.Direction = ParameterDirection.Output;
			command.ExecuteNonQuery();
			return (int)parmReturn.Value;
		}

		static public int GetMaxStartMonth(SqlConnection openConnection, int planID)
		{
			return Data.ExecuteCommandReturnInt(openConnection, @"spLeaveRateGetMaxStartMonth", @"@plan_id", planID, @"@month");
		}

		/// <summary>
		/// GetView relies on this check when the server is below version 235.
		/// </summary>
		static public bool RequiresMonthView(SqlConnection openConnection, int planID)
		{
			return Data.ExecuteCommandReturnBool(openConnection, @"spLeaveRateRequiresMonthView", @"@plan_id", planID, @"@requires");
		}

		/// <summary>
		/// Returns false without touching the database when the server version is below 90;
		/// otherwise runs the copy on the connection, outside any transaction, and returns true.
		/// </summary>
		static public bool CopyRatesFromPlan(SqlConnection openConnection, int sourcePlanID, int targetPlanID)
		{
			int version = Company.GetServerVersion(openConnection);
			if (version < 90) return false;
			SqlCommand command = Data.CreateSqlCommand(@"spLeaveRateCopy", openConnection);
			SqlParameterCollection parameters = command.Parameters;
			parameters.Add(@"@source_plan_id", SqlDbType.Int).Value = sourcePlanID;
			parameters.Add(@"@target_plan_id", SqlDbType.Int).Value = targetPlanID;
			command.ExecuteNonQuery();
			return true;
		}
	}

	/// <summary>
	/// Maps employee id to an inner Hashtable of type id to earliest effective date. Callers record
	/// dates first and then call Recalc once, so each employee and type is recalculated only once.
	/// </summary>
	public class LeaveRecalc
	{
		private System.Collections.Hashtable m_oStartHashedByEmployeeIDTypeID = new System.Collections.Hashtable();

		public void SetMinimumDateForEmployeeType(EmployeeLeaveEarned leave)
		{
			SetMinimumDateForEmployeeType(leave.EmployeeID, leave.TypeID, leave.Effective);
		}

		/// <summary>
		/// Creates the inner table on first use for an employee and overwrites only with an earlier
		/// date. Example: recording a later date and then an earlier one for the same pair keeps
		/// the earlier; recording them in the reverse order gives the same result.
		/// </summary>
		public void SetMinimumDateForEmployeeType(int employeeID, int typeID, DateTime effective)
		{
			System.Collections.Hashtable hashEmployeeID;
			if (m_oStartHashedByEmployeeIDTypeID.Contains(employeeID))
				hashEmployeeID = (System.Collections.Hashtable)m_oStartHashedByEmployeeIDTypeID[employeeID];
			else
			{
				hashEmployeeID = new System.Collections.Hashtable();
				m_oStartHashedByEmployeeIDTypeID[employeeID] = hashEmployeeID;
			}
			// Starting from DateTime.MaxValue means the first date recorded for a pair is always
			// stored.
			DateTime curmin = DateTime.MaxValue;
			if (hashEmployeeID.Contains(typeID))
				curmin = (DateTime)hashEmployeeID[typeID];
			if (effective < curmin)
				hashEmployeeID[typeID] = effective;
		}

		/// <summary>
		/// Makes one EmployeeLeaves.Recalc call per recorded pair. Entries are not removed, so a
		/// second call repeats every recalculation. Hashtable order is unspecified, so the order of
		/// calls is not fixed. Recording dates during this loop would change a table being
		/// enumerated, which throws.
		/// </summary>
		public void Recalc(SqlTransaction transaction)
		{
			System.Collections.Hashtable hashTypeID;
			foreach (int employeeID in m_oStartHashedByEmployeeIDTypeID.Keys)
			{
				hashTypeID = (System.Collections.Hashtable)m_oStartHashedByEmployeeIDTypeID[employeeID];
				foreach (int typeID in hashTypeID.Keys)
				{
					DateTime effective = (DateTime)hashTypeID[typeID];
					EmployeeLeaves.Recalc(transaction, employeeID, typeID, effective);
				}
			}
		}
	}
}
