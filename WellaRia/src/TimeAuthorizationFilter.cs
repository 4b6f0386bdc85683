/*
 * Serializable filter with a start and stop date, both set to today at construction, and a
 * department ID that starts as NullableInt.Null.
 */
using System;
using ApexBaseClasses;

namespace WellaRia
{
	[Serializable]
	public class TimeAuthorizationFilter
	{
		public System.DateTime Start = System.DateTime.Today;
		public System.DateTime Stop = System.DateTime.Today;
		public NullableInt DepartmentID = NullableInt.Null;
	}
}
