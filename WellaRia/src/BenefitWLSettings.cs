/*
 * Serializable settings that pair one benefit ID with an employee filter. IsValid compares both
 * field references against null and checks nothing else.
 */
using System;
using ApexBaseClasses ;

namespace WellaRia
{
	[Serializable ]
	public class BenefitWLSettings
	{
		public bool IsValid()
		{
			return ((this.BenefitID != null) && (this.Criteria != null)) ;
		}
		public NullableInt BenefitID = NullableInt.Null;
		public FilterCriteriaEmployees Criteria = FilterCriteriaEmployees.Active2;
	}
}
