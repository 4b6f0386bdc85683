using System;
using System.Data.SqlClient;
using ApexBaseClasses;
using WellaRia;

namespace PeriodsExample
{
	/// <summary>
	/// Prints the HR database's periods and this company's period options, through the
	/// connection string in HR_CONNECTION_STRING.
	/// </summary>
	public class Program
	{
		public static void Main()
		{
			using (SqlConnection connection = Data.OpenConnection(Environment.GetEnvironmentVariable("HR_CONNECTION_STRING")))
			{
				Console.WriteLine("Server version " + Company.GetServerVersion(connection));
				foreach (Period period in Periods.List(connection))
					Console.WriteLine("{0,-13} {1,9} seconds  FTEM {2}  FTEB {3}", period.PeriodText, period.Seconds, period.FTEM, period.FTEB);
				foreach (PeriodOption option in Periods.EnumeratePeriodOptions(connection, DayOfWeek.Monday))
					Console.WriteLine("{0,-13} {1:yyyy-MM-dd} to {2:yyyy-MM-dd}", option.Text, option.Start, option.Stop);
			}
		}
	}
}
