using System.Data.SqlClient;
using ApexBaseClasses;

namespace Apex32BitBOs
{
	public class Employees
	{
		/// <summary>
		/// Adds an active employee by name; returns the new PersonID.
		/// </summary>
		public static int Insert(SqlTransaction transaction, string prefix, string firstName, string middleName, string lastName, string suffix, string nickname)
		{
			return Data.ExecuteCommandReturnInt(transaction, "spEmployeeInsert", "@prefix", prefix, "@first_name", firstName, "@middle_name", middleName, "@last_name", lastName, "@suffix", suffix, "@nickname", nickname, "@person_id");
		}

		/// <summary>
		/// A null managerID leaves the employee without a manager.
		/// </summary>
		public static void UpdateManager(SqlConnection openConnection, int employeeID, NullableInt managerID)
		{
			Data.ExecuteCommand(openConnection, "spEmployeeUpdateManager", "@employee_id", employeeID, "@manager_id", managerID);
		}
	}
}
