/*
 * Turns period rows from stored procedures into Period objects and answers period questions for
 * callers. The server version decides the source: from version 95 the FTEM and FTEB columns are
 * read and Select queries spPeriodSelect, while for older servers FTEM and FTEB are derived from
 * whether the period is Hourly or Daily and Select builds the period from fixed values.
 * PeriodOrdinals is built once per reader, after the version is known, and then fills every Period
 * read from that reader. The other methods read a payroll period number through output parameters
 * and match a date against the computed start of every PeriodOptionEnum value.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


using Apex32BitBOs;
using ApexBaseClasses;

namespace WellaRia
{
	/// <summary>
	/// Summary description for PeriodRowCollection.
	/// </summary>
	public partial class Periods
	{
        #region ordinals
        /// <summary>
        /// Holds column positions for one reader, so columns are found by name once rather than
        /// once per row; an FTEM or FTEB position of -1 means that column is not read.
        /// </summary>
        private class PeriodOrdinals
        {
            private int m_iPeriodIDOrdinal;
            private int m_iSecondsOrdinal;
            private int m_iPeriodOrdinal;
            private int m_iFTEMOrdinal = -1;
            private int m_iFTEBOrdinal = -1;

            public PeriodOrdinals(int serverVersion, IDataReader reader)
            {
                m_iPeriodIDOrdinal = reader.GetOrdinal("PeriodID");
                m_iSecondsOrdinal = reader.GetOrdinal("Seconds");
                m_iPeriodOrdinal = reader.GetOrdinal("Period");
                // These two columns are looked up only from server version 95; below that their
                // positions stay -1 and FillObjectFromReader derives the values instead.
                if (serverVersion >= 95)
                {
                    m_iFTEMOrdinal = reader.GetOrdinal("FTEM");
                    m_iFTEBOrdinal = reader.GetOrdinal("FTEB");
                }
            }

            public void FillObjectFromReader(Period period, IDataReader reader)
            {
                // The integer is cast to PeriodEnum as it stands, so a value with no matching
                // member still passes and, where FTEM and FTEB are derived, counts as neither
                // Hourly nor Daily.
                period.PeriodID = (PeriodEnum)reader.GetInt32(m_iPeriodIDOrdinal);
                period.Seconds = reader.GetInt32(m_iSecondsOrdinal);
                period.PeriodText = reader.GetString(m_iPeriodOrdinal);

                if (m_iFTEMOrdinal >= 0)
                {
                    period.FTEM = reader.GetInt32(m_iFTEMOrdinal);
                }
                else
                {
                    //in case the ftem field is missing, return 0 for hourly and daily, and 1 otherwise
                    //only for v94 and below
                    period.FTEM = (period.PeriodID == PeriodEnum.Hourly || period.PeriodID == PeriodEnum.Daily) ? 0 : 1;
                }

                // Derived as FTEM's complement: Hourly or Daily gives FTEM 0 and FTEB 1, every
                // other period 1 and 0, the same pairs that Select's fixed table uses.
                if (m_iFTEBOrdinal >= 0)
                {
                    period.FTEB = reader.GetInt32(m_iFTEBOrdinal);
                }
                else
                {
                    //in case the fteb field is missing, return 1 for hourly and daily, and 0 otherwise
                    period.FTEB = (period.PeriodID == PeriodEnum.Hourly || period.PeriodID == PeriodEnum.Daily) ? 1 : 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// The server version is read before the reader opens because PeriodOrdinals needs it to
        /// choose which columns to resolve; every row becomes one Period, and no rows gives an
        /// empty array.
        /// </summary>
        public static Period[] List(SqlConnection openConnection)
		{
            ArrayList list = new ArrayList();

            int iServerVersion = Company.GetServerVersion(openConnection);

			using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spPeriodList"))
			{
                PeriodOrdinals ordinals = new PeriodOrdinals(iServerVersion, reader);

				while (reader.Read())
				{
					Period period = new Period();
                    ordinals.FillObjectFromReader(period, reader);
                    list.Add(period);
				}
			}

            return (Period[])list.ToArray(typeof(Period));
	}

        public static IListItem[] ListAsListItems(SqlConnection connection)
        {
            return ListItems.List(connection, "Period", "PeriodID", "spPeriodListAsListItems");
        }

        /// <summary>
        /// Same call, with the basis date discarded.
        /// </summary>
        public static int GetPayrollPeriodNumber(SqlConnection openConnection, DateTime today)
        {
            DateTime basisOutput;
            return GetPayrollPeriodNumber(openConnection, today, out basisOutput);
        }

        public static int GetPayrollPeriodNumber(SqlConnection openConnection, DateTime today, out DateTime basis)
        {
            SqlCommand command = Data.CreateSqlCommand("spPeriodGetPayrollPeriodNumber", openConnection);
            
            SqlParameterCollection parameters = command.Parameters;
            
            parameters.Add("@start_date", SqlDbType.DateTime).Value = today;
            SqlParameter payrollPeriod = parameters.Add("@payroll_period", SqlDbType.Int);
            payrollPeriod.Direction = ParameterDirection.Output;
            SqlParameter basisParam = parameters.Add("@basis", SqlDbType.DateTime);
            basisParam.Direction = ParameterDirection.Output;

            command.ExecuteNonQuery();

            basis = (DateTime)basisParam.Value;

            return((int)payrollPeriod.Value);
        }

        /// <summary>
        /// Only Annual, Biannual and SemiAnnual get their own text (SemiAnnual as "Semiannual");
        /// any other value gives its enum name, so Weekly gives "Weekly" and a value with no member
        /// gives its number.
        /// </summary>
        public static string GetAdjective(PeriodEnum period)
        {
            switch (period)
            {
                case PeriodEnum.Annual:
                    return "Annual";
                case PeriodEnum.Biannual:
                    return "Biannual";
                case PeriodEnum.SemiAnnual:
                    return "Semiannual";
                default:
                    return period.ToString();
            }
        }

        /// <summary>
        /// From server version 95 the period comes from spPeriodSelect, and a missing row throws
        /// ApplicationException; older servers fall through to the fixed table below.
        /// </summary>
        public static Period Select(SqlConnection openConnection, PeriodEnum period)
		{
            int iServerVersion = Company.GetServerVersion(openConnection);
            if ( iServerVersion >= 95)
            {
                using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spPeriodSelect", "@period_id", (int)period))
                {
                    if (reader.Read())
                    {
                        // Ordinals are resolved only after Read succeeds, and only the first row
                        // is used.
                        PeriodOrdinals ordinals = new PeriodOrdinals(iServerVersion, reader);
                        Period periodBO = new Period();
                        ordinals.FillObjectFromReader(periodBO, reader);
                        return periodBO;
                    }
                    throw new ApplicationException("Period not found in database, " + period.ToString());
                }
            }
            //else no select
			switch (period)
			{
				case PeriodEnum.Biannual:
                    return new Period(PeriodEnum.Biannual, "Biannually", 60 * 60 * 8 * 5 * 52 * 2, 1, 0);
				case PeriodEnum.Annual:
					return new Period(PeriodEnum.Annual, "Annually", 60 * 60 * 8 * 5 * 52, 1, 0);
				case PeriodEnum.SemiAnnual:
					return new Period(PeriodEnum.SemiAnnual, "Semiannually",  60 * 60 * 8 * 5 * 52 / 2, 1, 0);
                case PeriodEnum.BiMonthly:
					return new Period(PeriodEnum.BiMonthly,  "Bimonthly", 60 * 60 * 8 * 5 * 52 / 12 * 2, 1, 0);
				case PeriodEnum.Monthly:
					return new Period(PeriodEnum.Monthly,  "Monthly", 60 * 60 * 8 * 5 * 52 / 12, 1, 0);
				case PeriodEnum.Semimonthly:
					return new Period(PeriodEnum.Semimonthly,  "Semimonthly", 60 * 60 * 8 * 5 * 52 / 12 / 2, 1, 0);
				case PeriodEnum.Biweekly:
					return new Period(PeriodEnum.Biweekly, "Biweekly", 60 * 60 * 8 * 5 * 2, 1, 0);
				case PeriodEnum.Weekly:
					return new Period(PeriodEnum.Weekly, "Weekly", 60 * 60 * 8 * 5, 1, 0);
				case PeriodEnum.Daily:
					return new Period(PeriodEnum.Daily, "Daily", 60 * 60 * 8, 0, 1);
				case PeriodEnum.Hourly:
					return new Period(PeriodEnum.Hourly, "Hourly", 60 * 60, 0, 1);
                case PeriodEnum.Quarterly:
                    return new Period(PeriodEnum.Quarterly, "Quarterly", 60 * 60 * 8 * 5 * 52 / 4, 1, 0);
				default:
                    // Any PeriodEnum value not listed above, including a value with no member,
                    // throws here.
                    throw new ApplicationException("Case not handeled " + period.ToString());
			}
		}

        /// <summary>
        /// Keeps the low 11 bits and drops the rest: 0x0805 &amp; 0x7FF gives 5, which is then cast
        /// to PeriodEnum without a check.
        /// </summary>
        public static PeriodEnum GetPeriodEnumFromPayrollPeriodID(int periodID)
        {
            return (PeriodEnum)(periodID & 0x7FF);
        }

        /// <summary>
        /// Computes every option's Start and returns the first one equal to d; the comparison
        /// includes the time of day, and when two options share a start, the one earlier in
        /// Enum.GetValues order wins.
        /// </summary>
        public static PeriodOptionEnum GetPeriodOptionEnumFromDate(SqlConnection openConnection, DateTime d, DayOfWeek firstWeekDay, PeriodOptionEnum noMatch)
        {
            PeriodOption[] selections = EnumeratePeriodOptions(openConnection, firstWeekDay);
            foreach (PeriodOption option in selections)
            {
                if (option.Start == d)
                    return option.Option;
            }
            return noMatch;
        }

        /// <summary>
        /// Same match, computed from payroll start dates the caller supplies instead of ones read
        /// through a connection.
        /// </summary>
        public static PeriodOptionEnum GetPeriodOptionEnumFromDate(DateTime[] payrollStartingDates, DateTime d, DayOfWeek firstWeekDay, PeriodOptionEnum noMatch)
        {
            PeriodOption[] selections = EnumeratePeriodOptions(payrollStartingDates, firstWeekDay);
            foreach (PeriodOption option in selections)
            {
                if (option.Start == d)
                    return option.Option;
            }
            return noMatch;
        }

        /// <summary>
        /// Asks Company.SelectPayrollRanges for ranges relative to today and keeps only their start
        /// dates before enumerating.
        /// </summary>
        public static PeriodOption[] EnumeratePeriodOptions(SqlConnection openConnection, DayOfWeek firstWeekDay)
        {
            DateTime[] payrollStartingDates = Company.SelectPayrollRanges(
                openConnection, 
                DateTime.Today, 
                2, 
                2).ToStartArray();

            return EnumeratePeriodOptions(payrollStartingDates, firstWeekDay);
        }

        /// <summary>
        /// Makes one PeriodOption per PeriodOptionEnum value, in Enum.GetValues order, so the array
        /// length always equals the number of values the enum returns.
        /// </summary>
        public static PeriodOption[] EnumeratePeriodOptions(DateTime[] payrollStartingDates, DayOfWeek firstWeekDay)
        {
            Array periodValues = Enum.GetValues(typeof(PeriodOptionEnum));
            PeriodOption[] selections = new PeriodOption[periodValues.Length];

            int i = 0;
            foreach (PeriodOptionEnum periodValue in periodValues)
            {
                selections[i++] = GetPeriodFromOption(payrollStartingDates, periodValue, firstWeekDay);
            }

            return selections;
        }

        /// <summary>
        /// Reads payroll start dates exactly as EnumeratePeriodOptions does, then resolves only the
        /// requested option.
        /// </summary>
        public static PeriodOption GetPeriodFromOption(SqlConnection openConnection, PeriodOptionEnum option, DayOfWeek firstWeekDay)
        {
            DateTime[] payrollStartingDates = Company.SelectPayrollRanges(
                openConnection,
                DateTime.Today,
                2,
                2).ToStartArray();

            return GetPeriodFromOption(payrollStartingDates, option, firstWeekDay);
        }
    }
}
