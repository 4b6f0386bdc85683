using System;
using System.Data;
using System.Data.SqlClient;
using ApexBaseClasses;

namespace WellaRia
{
	/// <summary>
	/// Settings of the company the database belongs to.
	/// </summary>
	public class Company
	{
		/// <summary>
		/// Period IDs that stand for an interval rather than a PeriodEnum; above the eleven period
		/// bits.
		/// </summary>
		public class IntervalTag
		{
			public const int YearToDate = 0x0800;
		}

		/// <summary>
		/// The schema version of the database; features are used from the version that brought
		/// them.
		/// </summary>
		public static int GetServerVersion(SqlConnection openConnection)
		{
			return Data.ExecuteCommandReturnInt(openConnection, "spCompanyGetServerVersion", "@version");
		}

		public static int GetServerVersion(SqlTransaction transaction)
		{
			return Data.ExecuteCommandReturnInt(transaction, "spCompanyGetServerVersion", "@version");
		}

		/// <summary>
		/// The payroll range holding date, with the given number of ranges before and after it.
		/// </summary>
		public static PayrollRanges SelectPayrollRanges(SqlConnection openConnection, DateTime date, int before, int after)
		{
			PayrollRanges result = new PayrollRanges();
			using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spCompanySelectPayrollRanges", "@date", date, "@before", before, "@after", after))
			{
				int iStartOrdinal = reader.GetOrdinal("Start");
				while (reader.Read())
					result.Add(reader.GetDateTime(iStartOrdinal));
			}
			return result;
		}
	}
}
