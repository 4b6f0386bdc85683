/*
 * Employee report template whose Settings slot 0 holds a FilterCriteriaEmployees. Reset appends a
 * default filter there, and IsValid requires that it be present and valid.
 */
using System;

namespace WellaRia
{
	[Serializable]
	public class ReportTemplate4Employees : ReportTemplate4
	{
		public ReportTemplate4Employees(ReportTemplate4 source)
			: base(source)
		{
		}

		public ReportTemplate4Employees()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.Settings.Add(FilterCriteriaEmployees.Active2);
		}

		public override bool IsValid()
		{
			bool bValid = this.Settings.Count > 0
				&& this.Settings[0] != null
				&& this.Settings[0] is FilterCriteriaEmployees
				&& ((FilterCriteriaEmployees)this.Settings[0]).IsValid();
			bValid = bValid && base.IsValid();
			return bValid;
		}

		public FilterCriteriaEmployees Filter
		{
			// Casts slot 0 directly, so it throws when Settings is empty or holds another type.
			get {return (FilterCriteriaEmployees)this.Settings[0];}
			set {this.Settings[0] = value;}
		}
	}
}
