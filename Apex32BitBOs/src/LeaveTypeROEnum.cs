/*
 * A flags enum with a single bit, Comp, at 0x0001; zero means none.
 */
using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum LeaveTypeROEnum
	{
		Comp = 0x0001,
	}
}
