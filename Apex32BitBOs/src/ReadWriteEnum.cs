using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum ReadWriteEnum
	{
		/// <summary>
		/// The same bits as AttributeValueEnum, which it is cast to.
		/// </summary>
		Read = 0x0001,
		Write = 0x0002,
	}
}
