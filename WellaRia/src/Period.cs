/*
 * Period is a plain data object that pairs a PeriodEnum with its label, its length in seconds and
 * two full-time-equivalent weights, which the constructor sets directly.
 */
using Apex32BitBOs;
using System.Data.SqlClient;
using ApexBaseClasses;

namespace WellaRia
{
	/// <summary>
	/// Summary description for PeriodRow.
	/// </summary>
	public class Period
	{
        public PeriodEnum PeriodID;
        public int Seconds;
        public string PeriodText;
        public int FTEM; //full time equivalent for monthly; 0 for daily and hourly, 1 otherwise
        public int FTEB; // full time equivalent for hourly; 1 for daily and hourly, 0 otherwise

        public Period(PeriodEnum periodID, string periodText, int seconds, int fteM, int fteB)
		{
            PeriodID = periodID;
            PeriodText = periodText;
            Seconds = seconds;
            FTEM = fteM;
            FTEB = fteB;
		}

        /// <summary>
        /// Leaves every field at its default, so PeriodID holds the enum's zero value and
        /// PeriodText is null until a caller or deserializer sets them.
        /// </summary>
        public Period()
        {
            //
            //A parameterless constructor is required for deserialization or the bo cannot cross a web service
            //
        }

     }
}
