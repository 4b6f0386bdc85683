/*
 * Seven single-bit flags, 0x01 through 0x40, that combine into one mask value.
 */
using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum LeaveTypeFlagEnum
	{
		Paid = 0x0001,
		OTEligible = 0x0002,
		Bank = 0x0004,
		HolidayConcurrent = 0x0008,
		SuspendAccrual = 0x0010,
		CompEligible = 0x0020,
		Advanced = 0x0040,
	}
}
