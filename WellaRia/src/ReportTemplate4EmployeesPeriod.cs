/*
 * Keeps a SelectedPeriod in Settings slot 1, behind the employee filter in slot 0. Reset appends
 * the period only after the base Reset adds the filter, and that call order fixes the slots.
 */
using System;

namespace WellaRia
{
	[Serializable]
	public class ReportTemplate4EmployeesPeriod : ReportTemplate4Employees
	{
		public ReportTemplate4EmployeesPeriod(ReportTemplate4 source)
			: base(source)
		{
		}

		public ReportTemplate4EmployeesPeriod()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.Settings.Add(new SelectedPeriod(PeriodRadioEnum.All));
		}

		public override bool IsValid()
		{
			// Checks only slot 1 and leaves slot 0 to the base check.
			bool bValid = this.Settings.Count > 1
				&& this.Settings[1] != null
				&& this.Settings[1] is SelectedPeriod;
			bValid = bValid && base.IsValid();
			return bValid;
		}

		public SelectedPeriod Period
		{
			get {return (SelectedPeriod)this.Settings[1];}
			set {this.Settings[1] = value;}
		}
	}
}
