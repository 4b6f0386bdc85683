using System;

namespace Apex32BitBOs
{
	[Flags]
	public enum ReadWriteCreateDeleteEnum
	{
		/// <summary>
		/// The same bits as AttributeValueEnum, which it is cast to.
		/// </summary>
		Read = 0x0001,
		Write = 0x0002,
		Create = 0x0004,
		Delete = 0x0008,
	}
}
