/*
 * PeriodOption describes a date range, its label and its kind, and can append that label to a
 * title unless it stands for everything.
 */
using System;
using Apex32BitBOs;

namespace WellaRia
{
	/// <summary>
	/// Summary description for PeriodOption.
	/// </summary>
	public class PeriodOption
	{
        public DateTime Start, Stop;
        public string Text;
        public PeriodOptionEnum Option;

        /// <summary>
        /// Returns Text as it is, so an option with no Text shows as null.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// For example, title "Sales", separator " - " and Text "This Month" give "Sales - This
        /// Month"; with Option Everything the title comes back unchanged.
        /// </summary>
        public string AppendPeriod2(string title, string separator)
        {
            if (this.Option != PeriodOptionEnum.Everything)
            {
                title += separator + this.Text;
            }
            return title;
        }
	}
}
