/*
 * Serializable defaults for a checklist filter: Completed set to TriState.False, every period, the
 * Active2 employee criteria, and sorting by employee. IsValid requires the completion state,
 * period and criteria to be non-null and ignores SortBy.
 */
using System;
using ApexBaseClasses;

namespace WellaRia
{
	[Serializable ]
	public class CheckListFilterDefaults : object
	{
		public bool IsValid()
		{
			return ((this.Completed != null) && (this.SelectedPeriod != null) && (this.Criteria != null));
		}
		public TriState Completed = TriState.False;
		public SelectedPeriod SelectedPeriod = new SelectedPeriodStandard(PeriodOptionEnum.Everything);
		public FilterCriteriaEmployees Criteria = FilterCriteriaEmployees.Active2;
		public CheckListNewHireFieldEnum SortBy = CheckListNewHireFieldEnum.Employee;
	}
}
