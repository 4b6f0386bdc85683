/*
 * Serializable defaults for an employee benefit pivot report. Rows group by department and columns
 * by coverage, and each cell sums total premiums for employees that match
 * FilterCriteriaEmployees.Active2.
 */
using System;

namespace WellaRia
{
	[Serializable ]
	public class BenefitPivotReportSettings : object
	{
		public EmployeeBenefitReportAxisEnum RowGrouping = EmployeeBenefitReportAxisEnum.Department;
		public EmployeeBenefitReportAxisEnum ColumnGrouping = EmployeeBenefitReportAxisEnum.Coverage;
		public EmployeeBenefitFunctionEnum Function = EmployeeBenefitFunctionEnum.Sum;
		public EmployeeBenefitDataEnum Data = EmployeeBenefitDataEnum.TotalPremiums;
		public FilterCriteriaEmployees Filter = FilterCriteriaEmployees.Active2;
	}
}
