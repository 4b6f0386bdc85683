/*
 * Serializable training report filter over one training ID, employee criteria, a completion state,
 * and completion and start date ranges. The ranges default to DateTime.MinValue through
 * DateTime.MaxValue. IsValid checks only the training ID, criteria and completion state against
 * null.
 */
using System;
using ApexBaseClasses ;

namespace WellaRia
{
	[Serializable ]
	public class TrainingReportSettings
	{
		public bool IsValid()
		{
			return ((this.Completed != null) && (this.TrainingID != null) && (this.Criteria != null)) ;
		}
		public NullableInt TrainingID = NullableInt.Null ;
		public FilterCriteriaEmployees Criteria = FilterCriteriaEmployees.Active2 ;
		public TriState Completed = TriState.Null ;
		public DateTime CompletedMin = DateTime.MinValue ;
		public DateTime CompletedMax = DateTime.MaxValue ;
		public DateTime BeganMin = DateTime.MinValue ;
		public DateTime BeganMax = DateTime.MaxValue ;
		public bool ExcludeExpired = false ;
		public bool IncludeExpired = false ;
	}
}
