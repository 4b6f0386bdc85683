/*
 * Serializable defaults for a leave list filter: a sort field, employee criteria, and bit masks
 * over status, leave type, approval type and leave fields. The three Create methods start from
 * these defaults and narrow StatusMask to a single status. IsInvalid reports true when the sort
 * field is null or any mask is zero.
 */
using System;
using ApexBaseClasses.Collections ;
using ApexBaseClasses.Collections.Property ;
using ApexBaseClasses;
using Apex32BitBOs ;

namespace WellaRia
{
	[Serializable ]
	public class LeaveFilterControlDefaults
	{
		#region Instance Data
		public string SortField = "Start";
		public FilterCriteriaEmployees Criteria = FilterCriteriaEmployees.Active2;
		/// <summary>
		/// Casting int.MaxValue sets every bit except the sign bit, so any positive flag value of
		/// LOAStatusEnum is included.
		/// </summary>
		public LOAStatusEnum StatusMask = (LOAStatusEnum) int.MaxValue ;
		public int LeaveTypesMask = int.MaxValue;
		public int ApprovalTypesMask = int.MaxValue;
		/// <summary>
		/// Five leave fields are on by default.
		/// </summary>
		public LeaveFieldEnum LeaveFieldMask = LeaveFieldEnum.LeaveType | LeaveFieldEnum.Status | LeaveFieldEnum.IsoTotalConsumed | LeaveFieldEnum.FirstDay | LeaveFieldEnum.LOA;
		public bool OnlyListLast = false;
		#endregion
		#region Methods
		/// <summary>
		/// Each factory changes only StatusMask. All other fields keep their declared defaults.
		/// </summary>
		public static LeaveFilterControlDefaults CreateApprovedDefaults()
		{
			LeaveFilterControlDefaults result;
			
			result = new LeaveFilterControlDefaults();
			result.StatusMask = LOAStatusEnum.Approved;
			return result;
		}
		public static LeaveFilterControlDefaults CreateDeniedDefaults()
		{
			LeaveFilterControlDefaults result;
			
			result = new LeaveFilterControlDefaults() ;
			result.StatusMask = LOAStatusEnum.Denied ;
			return result ;
		}
		public static LeaveFilterControlDefaults CreatePendingDefaults()
		{
			LeaveFilterControlDefaults result;
			
			result = new LeaveFilterControlDefaults() ;
			result.StatusMask = LOAStatusEnum.Pending ;
			return result ;
		}
		/// <summary>
		/// The sense is inverted compared with the IsValid methods of the other settings classes:
		/// true means unusable. A CreateApprovedDefaults result is valid as long as
		/// LOAStatusEnum.Approved is non-zero.
		/// </summary>
		public bool IsInvalid()
		{
			return (this.SortField == null 
				|| (int)this.StatusMask == 0
				|| this.LeaveTypesMask == 0 
				|| this.ApprovalTypesMask == 0
				|| this.LeaveFieldMask == (LeaveFieldEnum) 0);
		}

		#endregion
	}
}
