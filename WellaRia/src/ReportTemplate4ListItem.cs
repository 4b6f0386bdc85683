/*
 * A list entry for a report template that carries its menu, basis and flags, and exposes them
 * through IReportTemplateListItem. Default reads and writes one bit inside Flags.
 */
using System;
using ApexBaseClasses;

namespace WellaRia
{
	/// <summary>
	/// A lightweight list entry for a template; Key holds the report ID and Text holds the name.
	/// </summary>
	public class ReportTemplate4ListItem : ListItem, IReportTemplateListItem
	{
		public CustomReportMenuEnum ParentMenuID;
		public CustomReportBasisEnum BasisID;
		public CustomReportFlagEnum Flags;

		/// <summary>
		/// Explicit interface members map Name to Text and ReportID to Key.
		/// </summary>
		bool IReportTemplateListItem.Default {get {return(Default);}}
		CustomReportBasisEnum IReportTemplateListItem.BasisID {get {return(BasisID);}}
		string IReportTemplateListItem.Name {get {return(Text);}}
		int IReportTemplateListItem.ReportID {get {return(Key);}}
		CustomReportMenuEnum IReportTemplateListItem.ParentMenuID {get {return(ParentMenuID);}}

		public string ParentMenu
		{
			get { return(StringUtilities.FormatObjectName(ParentMenuID.ToString())); }
		}

		public string Basis
		{
			get {return(StringUtilities.FormatObjectName(BasisID.ToString()));}
		}

		public bool Default
		{
			// True when the Default bit is set in Flags, whatever the other bits are.
			get { return((Flags & CustomReportFlagEnum.Default) != 0); }
			set
			{
				// Flags goes through an int because SetFlag takes the value by ref as an int, and
				// the result is cast back to the enum.
				int nFlags = (int)Flags;
				MathUtilities.SetFlag(ref nFlags, (int)CustomReportFlagEnum.Default, value);
				Flags = (CustomReportFlagEnum)nFlags;
			}
		}
	}
}
