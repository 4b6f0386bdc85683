using System;
using ApexBaseClasses;

namespace WellaRia
{
	/// <summary>
	/// Which employees a report or batch covers. The presets hand out a new instance on every
	/// read, because the settings that hold one change it.
	/// </summary>
	[Serializable]
	public class FilterCriteriaEmployees
	{
		#region Instance Data
		/// <summary>
		/// Active employees, inactive ones, or TriState.Null for both.
		/// </summary>
		public TriState Active = TriState.Null;
		#endregion
		#region Methods
		public static FilterCriteriaEmployees Active2
		{
			get
			{
				FilterCriteriaEmployees result = new FilterCriteriaEmployees();
				result.Active = TriState.True;
				return result;
			}
		}
		public static FilterCriteriaEmployees All
		{
			get { return new FilterCriteriaEmployees(); }
		}
		/// <summary>
		/// Invoices are made for active employees.
		/// </summary>
		public static FilterCriteriaEmployees BatchCreateInvoices()
		{
			return Active2;
		}
		/// <summary>
		/// A deserialized filter can hold null.
		/// </summary>
		public bool IsValid()
		{
			return this.Active != null;
		}
		#endregion
	}
}
