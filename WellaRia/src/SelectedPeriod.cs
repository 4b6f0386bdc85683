/*
 * Records a user's report period choice: each subclass constructor passes its own PeriodRadioEnum
 * value to the base, so the radio setting matches the subclass that holds the details, either a
 * preset option or a pair of custom dates.
 */
using System;
using ApexBaseClasses;
using System.Windows.Forms;

namespace WellaRia
{
	/// <summary>
	/// Base of the period choices saved with report settings; SelectedRadio tells which subclass
	/// holds the details.
	/// </summary>
	[Serializable]
	public class SelectedPeriod
	{
		public PeriodRadioEnum SelectedRadio;
		public SelectedPeriod(PeriodRadioEnum radio)
		{
			this.SelectedRadio = radio;
		}
	}

	[Serializable]
	public class SelectedPeriodStandard : SelectedPeriod
	{
		public PeriodOptionEnum SelectedStandardOption;
		public SelectedPeriodStandard(PeriodOptionEnum option) : base(PeriodRadioEnum.StandardRange)
		{
			this.SelectedStandardOption = option;
		}
		public static SelectedPeriodStandard CreateYTD()
		{
			return new SelectedPeriodStandard(PeriodOptionEnum.YearToDate);
		}
	}

	[Serializable]
	public class SelectedPeriodCustom : SelectedPeriod
	{
		/// <summary>
		/// The constructor does not check the order of Start and Stop, so a Stop earlier than Start
		/// is stored as given.
		/// </summary>
		public System.DateTime Start;
		public System.DateTime Stop;
		public SelectedPeriodCustom(System.DateTime start, System.DateTime stop) : base(PeriodRadioEnum.CustomPeriod)
		{
			this.Start = start;
			this.Stop = stop;
		}
	}

}
