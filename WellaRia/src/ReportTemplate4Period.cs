/*
 * Period-only template whose Settings slot 0 holds the selected period. Reset appends a
 * SelectedPeriodStandard set to Everything.
 */
using System;

namespace WellaRia
{
	[Serializable]
	public class ReportTemplate4Period : ReportTemplate4
	{
		public ReportTemplate4Period(ReportTemplate4 source)
			: base(source)
		{
		}

		public ReportTemplate4Period()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.Settings.Add(new SelectedPeriodStandard(PeriodOptionEnum.Everything));
		}

		public override bool IsValid()
		{
			// Checks the base first and then requires slot 0 to be a SelectedPeriod.
			if (!base.IsValid())
				return false;
			bool bValid = this.Settings.Count > 0
				&& this.Settings[0] != null
				&& this.Settings[0] is SelectedPeriod;
			return bValid;
		}

		public SelectedPeriod Period
		{
			get {return (SelectedPeriod)this.Settings[0];}
			set {this.Settings[0] = value;}
		}
	}
}
