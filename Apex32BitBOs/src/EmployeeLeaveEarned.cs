using System;

namespace Apex32BitBOs
{
	/// <summary>
	/// Leave an employee earned of one type, effective from a date.
	/// </summary>
	public class EmployeeLeaveEarned
	{
		public int EmployeeID;
		public int TypeID;
		public DateTime Effective;
	}
}
