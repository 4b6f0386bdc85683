/*
 * A flags enum with no named members, so every value comes from a cast.
 */
using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum LeaveRateFlagEnum
	{
	}
}
