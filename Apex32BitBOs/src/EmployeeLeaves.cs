using System;
using System.Data.SqlClient;
using ApexBaseClasses;

namespace Apex32BitBOs
{
	public class EmployeeLeaves
	{
		/// <summary>
		/// Recalculates the employee's balance of the leave type from the effective date on, in
		/// the caller's transaction.
		/// </summary>
		public static void Recalc(SqlTransaction transaction, int employeeID, int typeID, DateTime effective)
		{
			Data.ExecuteCommand(transaction, "spEmployeeLeaveRecalc", "@employee_id", employeeID, "@type_id", typeID, "@effective", effective);
		}
	}
}
