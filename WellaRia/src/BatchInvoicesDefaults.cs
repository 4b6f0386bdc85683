/*
 * Serializable defaults for batch invoice creation, where IsValid checks only that the employee
 * filter is set.
 */
using System;

namespace WellaRia
{
	[Serializable ]
	public class BatchInvoicesDefaults
	{
		public bool IsValid()
		{
			return !(this.Filter == null);
		}
		/// <summary>
		/// Each instance gets the filter that FilterCriteriaEmployees.BatchCreateInvoices returns.
		/// </summary>
		public FilterCriteriaEmployees Filter = FilterCriteriaEmployees.BatchCreateInvoices();
		public int DueDays = 30;
	}
}
