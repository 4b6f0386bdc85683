/*
 * Five single-bit field flags, 0x01 through 0x10, combinable into one mask.
 */
using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum LeaveFieldEnum
	{
		LeaveType = 0x0001,
		Status = 0x0002,
		IsoTotalConsumed = 0x0004,
		FirstDay = 0x0008,
		LOA = 0x0010,
	}
}
