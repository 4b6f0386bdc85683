using System;

namespace ApexBaseClasses.Collections.Property
{
	/// <summary>
	/// The people fields an employee import maps its columns to.
	/// </summary>
	[Serializable]
	public class PeopleFieldCollection
	{
	}
}
