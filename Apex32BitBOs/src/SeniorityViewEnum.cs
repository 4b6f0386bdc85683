/*
 * Two exclusive choices, Months at zero (the default) and Years at one, not flags.
 */
using System;

namespace Apex32BitBOs
{
	public enum SeniorityViewEnum
	{
		Months = 0,
		Years = 1,
	}
}
