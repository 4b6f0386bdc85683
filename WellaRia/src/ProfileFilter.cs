/*
 * Serializable employee profile report filter. By default every section bit except the sign bit is
 * set, and the date range spans from DateTime.MinValue to DateTime.MaxValue.
 */
using System;
using ApexBaseClasses;
using Apex32BitBOs ;

namespace WellaRia 
{
	[Serializable]
	public class ProfileFilter
	{
		public EmployeeProfileReportSectionEnum SectionMask = (EmployeeProfileReportSectionEnum) int.MaxValue;
		public System.DateTime Start = System.DateTime.MinValue;
		public System.DateTime Stop = System.DateTime.MaxValue;
	}
}
