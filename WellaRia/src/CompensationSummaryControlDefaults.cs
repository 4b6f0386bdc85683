/*
 * Two serializable report settings holders. CompReportFilterDefaults starts with a year-to-date
 * period and no accounts. PeriodBenefitReportSettings starts with last month, all employees and no
 * benefit. Each IsValid checks only that its reference fields are non-null.
 */
using System;
using ApexBaseClasses ;

namespace WellaRia
{
	[Serializable ]
	public class CompReportFilterDefaults
	{
		public int PeriodID = Company.IntervalTag.YearToDate;
		public int GroupByIndex = 0;
		/// <summary>
		/// Starts as an empty array, not null, so IsValid passes before any account is chosen.
		/// </summary>
		public int[] AccountIDs = new int[0];
		public FilterCriteriaEmployees Criteria = FilterCriteriaEmployees.Active2;
		public SelectedPeriod SelectedPeriod = SelectedPeriodStandard.CreateYTD() ;
		public bool ShowTotal = false;
		public bool IsValid()
		{
			return ((this.AccountIDs != null) && (this.Criteria != null)	&& (this.SelectedPeriod != null)) ;
		}
	}
	[Serializable ]
	public class PeriodBenefitReportSettings
	{
		public FilterCriteriaEmployees Criteria = FilterCriteriaEmployees.All;
		public SelectedPeriod SelectedPeriod = new SelectedPeriodStandard(PeriodOptionEnum.LastMonth);
		public ApexBaseClasses.NullableInt BenefitID = ApexBaseClasses.NullableInt.Null; 
		public bool IsValid()
		{
			return ((this.Criteria != null) && (this.SelectedPeriod != null) && (this.BenefitID != null));

		}
		/// <summary>
		/// IsValid does not cover Tag, which defaults to 0.
		/// </summary>
		public int Tag;
	}
}
