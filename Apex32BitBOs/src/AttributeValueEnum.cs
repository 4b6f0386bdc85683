/*
 * Six single-bit flags that can be OR-ed together into one value.
 */
using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum AttributeValueEnum
	{
		Read = 0x0001,
		Write = 0x0002,
		Create = 0x0004,
		Delete = 0x0008,
		Grant = 0x0010,
		Deny = 0x0020,
	}
}
