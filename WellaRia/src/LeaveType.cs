/*
 * Defines leave type data objects and how they are saved and read. LeaveType holds the editable
 * fields and bit flags, exposes single flags as booleans, and writes itself through
 * spLeaveTypeUpdate with parameters chosen by server version. LeaveTypeX adds the id and a
 * list-item view, LeaveTypeSelect adds read-only flags and an ILeaveTypeSelect view, and two
 * summary classes add figures. LeaveTypeSelectOrdinals fills LeaveTypeSelect from a reader and
 * reads the carryover columns from version 224, the same version from which MyUpdate sends them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;
using Apex32BitBOs;

namespace WellaRia
{
	/// <summary>
	/// Each boolean property tests one bit of Flags. The carryover defaults, a multiplier of 1, a
	/// limit of int.MaxValue, an offset of 0 and a Null target, stand when the server is below 224,
	/// because nothing reads those columns then.
	/// </summary>
	[Serializable]
	public class LeaveType
	{
		public string Type;
		public string Abbreviation;
		public LeaveTypeFlagEnum Flags;
		public decimal CarryoverMultiplier = 1;
		public int CarryoverLimitSeconds = int.MaxValue;
		public int CarryoverOffsetDays = 0;
		public NullableInt CarryoverTargetLeaveTypeID = NullableInt.Null;

		public bool Paid
		{
			get { return ((Flags & LeaveTypeFlagEnum.Paid) != 0); }
		}
		public bool Advanced
		{
			get { return ((Flags & LeaveTypeFlagEnum.Advanced) != 0); }
		}
		public bool HolidayConcurrent
		{
			get { return ((Flags & LeaveTypeFlagEnum.HolidayConcurrent) != 0); }
		}
		public bool Bank
		{
			get { return ((Flags & LeaveTypeFlagEnum.Bank) != 0); }
		}
		public bool CompEligible
		{
			get { return ((Flags & LeaveTypeFlagEnum.CompEligible) != 0); }
		}

		public override string ToString()
		{
			return this.Type;
		}

		/// <summary>
		/// Both overloads read the server version through the same connection or transaction that
		/// the command uses, then share MyUpdate.
		/// </summary>
		public void Update(SqlConnection openConnection, int typeID)
		{
			int version = Company.GetServerVersion(openConnection);
			MyUpdate(Data.CreateSqlCommand(@"spLeaveTypeUpdate", openConnection), typeID, version);
		}

		public void Update(SqlTransaction transaction, int typeID)
		{
			int version = Company.GetServerVersion(transaction);
			MyUpdate(Data.CreateSqlCommand(@"spLeaveTypeUpdate", transaction), typeID, version);
		}

		/// <summary>
		/// Sends each flag as its own value instead of the whole Flags field: paid and OT eligible
		/// always, bank from 41, holiday concurrent from 103, and suspend accrual, comp eligible
		/// and the carryover settings from 224.
		/// </summary>
		private void MyUpdate(SqlCommand command, int typeID, int serverVersion)
		{
			SqlParameterCollection parameters = command.Parameters;
			parameters.Add(@"@type_id", SqlDbType.Int).Value = typeID;
			parameters.Add(@"@abbreviation", SqlDbType.NVarChar, 4).Value = this.Abbreviation;
			parameters.Add(@"@type", SqlDbType.NVarChar).Value = this.Type;
			parameters.Add(@"@paid", SqlDbType.Int).Value = (Flags & LeaveTypeFlagEnum.Paid) > 0;
			parameters.Add(@"@ot_eligible", SqlDbType.Int).Value = (Flags & LeaveTypeFlagEnum.OTEligible) > 0;
			if (serverVersion >= 41)
				parameters.Add(@"@bank", SqlDbType.Int).Value = (Flags & LeaveTypeFlagEnum.Bank) > 0;
			if (serverVersion >= 103)
				parameters.Add(@"@holiday_concurrent", SqlDbType.Bit).Value = (Flags & LeaveTypeFlagEnum.HolidayConcurrent) > 0;
			if (serverVersion >= 224)
			{
				parameters.Add(@"@suspend_accrual", SqlDbType.Bit).Value = (Flags & LeaveTypeFlagEnum.SuspendAccrual) > 0;
				parameters.Add(@"@comp_eligible", SqlDbType.Bit).Value = (Flags & LeaveTypeFlagEnum.CompEligible) > 0;
				parameters.Add(@"@carryover_limit_seconds", SqlDbType.Int).Value = this.CarryoverLimitSeconds;
				parameters.Add(@"@carryover_offset_days", SqlDbType.Int).Value = this.CarryoverOffsetDays;
				parameters.Add(@"@carryover_target_leave_type_id", SqlDbType.Int).Value = this.CarryoverTargetLeaveTypeID.Value;
				// Precision 9 with scale 8 leaves one digit before the point, so the largest
				// magnitude is 9.99999999. Values at or beyond ±10 are clamped to that bound: 12.5
				// is sent as 9.99999999, -10 as -9.99999999, and 2.5 unchanged.
				SqlParameter p = parameters.Add(@"@carryover_multiplier", SqlDbType.Decimal, 5);
				p.Precision = 9;
				p.Scale = 8;
				if (CarryoverMultiplier <= -10)
					p.Value = -999999999E-8M;
				else if (CarryoverMultiplier >= 10)
					p.Value = 999999999E-8M;
				else
					p.Value = CarryoverMultiplier;
			}
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Sends only Type, Abbreviation and Flags, with Null id and read-only flags, so the
		/// carryover fields are not saved. The returned id is not stored on this object.
		/// </summary>
		public int Insert(SqlConnection openConnection)
		{
			return LeaveTypes.Insert(openConnection, this.Type, this.Abbreviation, this.Flags, ApexBaseClasses.NullableInt.Null, ApexBaseClasses.NullableInt.Null);
		}
	}

	/// <summary>
	/// Adds the database id and exposes TypeID and Type as the IListItem key and text; the Text
	/// setter renames the type.
	/// </summary>
	[Serializable]
	public class LeaveTypeX : LeaveType, IListItem
	{
		public int TypeID;

		/// <summary>
		/// A TypeID of Int32.MaxValue marks the entry that stands for all types rather than one
		/// stored type.
		/// </summary>
		public bool IsAllSelected()
		{
			return TypeID == Int32.MaxValue;
		}

		int IListItem.Key
		{
			get { return TypeID; }
		}

		string IListItem.Text
		{
			get { return this.Type; }
			set { this.Type = value; }
		}

		public void Update(SqlTransaction transaction)
		{
			this.Update(transaction, this.TypeID);
		}

		public void Update(SqlConnection openConnection)
		{
			this.Update(openConnection, this.TypeID);
		}
	}

	/// <summary>
	/// Adds read-only flags from the list procedure and exposes the inherited fields read-only
	/// through explicit ILeaveTypeSelect members.
	/// </summary>
	[Serializable]
	public class LeaveTypeSelect : LeaveTypeX, ILeaveTypeSelect
	{
		public LeaveTypeROEnum FlagsRO;

		LeaveTypeROEnum ILeaveTypeSelect.FlagsRO
		{
			get { return FlagsRO; }
		}

		/// <summary>
		/// Tests the Comp bit of FlagsRO, not of the editable Flags.
		/// </summary>
		public bool Comp
		{
			get { return (FlagsRO & LeaveTypeROEnum.Comp) > 0; }
		}

		int ILeaveTypeSelect.TypeID
		{
			get { return this.TypeID; }
		}

		string ILeaveTypeSelect.Type
		{
			get { return this.Type; }
		}

		string ILeaveTypeSelect.Abbreviation
		{
			get { return this.Abbreviation; }
		}

		LeaveTypeFlagEnum ILeaveTypeSelect.Flags
		{
			get { return this.Flags; }
		}
	}

	/// <summary>
	/// Carries per-type figures as plain int fields; nothing in these classes fills or saves them.
	/// </summary>
	public class LeaveTypeSelectSummary : LeaveTypeSelect
	{
		public int AccumulatedAsOfToday;
		public int Scheduled;
		public int Available;
		public int AnnualizedRate;
		public int Rate;
		public string Period;
		public NullableInt PeriodID;
		public int UsedLastCalendarYear;
		public int UsedThisCalendarYear;
		public int UsedRolling;
		public int UsedCalendarYTD;
		public int EarnedThisYear;
		public int EarnedYTD;
		public int AccumulatedAsOfLastYear;
	}

	/// <summary>
	/// Adds a decimal field for each summary figure, kept alongside the int values rather than
	/// replacing them.
	/// </summary>
	public class LeaveTypeSelectSummaryX : LeaveTypeSelectSummary
	{
		public decimal AnnualizedUnits;
		public decimal AccumulatedAsOfTodayUnits;
		public decimal AvailableUnits;
		public decimal UsedLastYearUnits;
		public decimal UsedThisYearUnits;
		public decimal UsedRollingYearUnits;
		public decimal ScheduledUnits;
		public decimal UsedYTDUnits;
		public decimal EarnedThisYearUnits;
		public decimal EarnedYTDUnits;
		public decimal AccumulatedLastYearUnits;
		public decimal RateUnits;
	}

	internal class LeaveTypeSelectOrdinals
	{
		private int m_iAbbreviationOrdinal;
		private int m_iTypeIDOrdinal;
		private int m_iTypeOrdinal;
		private int m_iFlagsOrdinal;
		/// <summary>
		/// The gated ordinals start at -1 here, so the constructor only sets them when the version
		/// returns the column.
		/// </summary>
		private int m_iFlagsROOrdinal = -1;
		private int m_iCarryoverMultiplierOrdinal = -1;
		private int m_iCarryoverOffsetDaysOrdinal = -1;
		private int m_iCarryoverLimitSecondsOrdinal = -1;
		private int m_iCarryoverTargetLeaveTypeIDOrdinal = -1;

		public LeaveTypeSelectOrdinals(IDataReader reader, int v)
		{
			m_iAbbreviationOrdinal = reader.GetOrdinal(@"Abbreviation");
			m_iTypeIDOrdinal = reader.GetOrdinal(@"TypeID");
			m_iTypeOrdinal = reader.GetOrdinal(@"Type");
			m_iFlagsOrdinal = reader.GetOrdinal(@"Flags");
			if (v >= 198)
			{
				m_iFlagsROOrdinal = reader.GetOrdinal(@"FlagsRO");
			}
			if (v >= 224)
			{
				m_iCarryoverMultiplierOrdinal = reader.GetOrdinal(@"Carryover Multiplier");
				m_iCarryoverOffsetDaysOrdinal = reader.GetOrdinal(@"Carryover Offset Days");
				m_iCarryoverLimitSecondsOrdinal = reader.GetOrdinal(@"Carryover Limit Seconds");
				m_iCarryoverTargetLeaveTypeIDOrdinal = reader.GetOrdinal(@"CarryoverTargetLeaveTypeID");
			}
		}

		/// <summary>
		/// GetString and GetInt32 throw on NULL in the base columns, so those must be set in every
		/// row; each gated field is read only when its ordinal is not -1.
		/// </summary>
		public void FillObjectFromReader(LeaveTypeSelect type, IDataReader reader)
		{
			type.Abbreviation = reader.GetString(m_iAbbreviationOrdinal);
			type.TypeID = reader.GetInt32(m_iTypeIDOrdinal);
			type.Type = reader.GetString(m_iTypeOrdinal);
			type.Flags = (LeaveTypeFlagEnum)reader.GetInt32(m_iFlagsOrdinal);
			if (m_iFlagsROOrdinal >= 0)
				type.FlagsRO = (LeaveTypeROEnum)reader.GetInt32(m_iFlagsROOrdinal);
			if (m_iCarryoverMultiplierOrdinal >= 0)
				type.CarryoverMultiplier = reader.GetDecimal(m_iCarryoverMultiplierOrdinal);
			if (m_iCarryoverOffsetDaysOrdinal >= 0)
				type.CarryoverOffsetDays = reader.GetInt32(m_iCarryoverOffsetDaysOrdinal);
			if (m_iCarryoverLimitSecondsOrdinal >= 0)
				type.CarryoverLimitSeconds = reader.GetInt32(m_iCarryoverLimitSecondsOrdinal);
			if (m_iCarryoverTargetLeaveTypeIDOrdinal >= 0)
				type.CarryoverTargetLeaveTypeID.Read(reader, m_iCarryoverTargetLeaveTypeIDOrdinal);
		}
	}
}
