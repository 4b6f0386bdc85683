using System;

namespace ApexBaseClasses
{
	/// <summary>
	/// A string that may be null.
	/// </summary>
	[Serializable]
	public class NullableString
	{
	}
}
