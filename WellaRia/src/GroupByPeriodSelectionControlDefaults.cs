/*
 * Serializable settings for time summary reports. TimeSummaryFilterSettings sets both type masks
 * to int.MaxValue, which sets every bit but the sign bit. It includes pending time and all
 * employees, groups rows by employee, and its IsValid checks the selection and criteria for null.
 * TimeSummaryPayrollFilterSettings holds exclude masks with no bits set, and its IsValid always
 * returns true.
 */
using System;
using System.Data.SqlClient;
using Apex32BitBOs ;
using ApexBaseClasses.Collections;
using ApexBaseClasses;
using ApexBaseClasses.Collections.Property;

namespace WellaRia
{
	[Serializable]
	public class TimeSummaryFilterSettings
	{
		public bool IsValid()
		{
			return ((this.Selection != null) && (this.Criteria != null));
		}
		public bool IncludePendingTime = true;
		public int LeaveTypeMask = int.MaxValue;
		public int TimeTypeMask = int.MaxValue;
		public GroupByPeriodSelection Selection = new GroupByPeriodSelection();
		public FilterCriteriaEmployees Criteria = FilterCriteriaEmployees.All;
		public TimecardReportRowGroupByEnum GroupBy = TimecardReportRowGroupByEnum.Employee;
	}
	[Serializable]
	public class TimeSummaryPayrollFilterSettings
	{
		public bool IsValid()
		{
			return true;
		}
		public int LeaveTypeExcludeMask = 0;
		public int TimeTypeExcludeMask = 0;
	}
}
