/*
 * Three single-bit status flags, so several statuses can be combined in one value.
 */
using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum LOAStatusEnum
	{
		Approved = 0x0001,
		Denied = 0x0002,
		Pending = 0x0004,
	}
}
