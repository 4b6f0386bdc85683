/*
 * A plain enum declared with no members; its values come only from casts.
 */
using System;

namespace Apex32BitBOs
{
	public enum LeavePeriodEnum
	{
	}
}
