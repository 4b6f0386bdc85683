/*
 * Serializable report template that adds a name, basis, flags, parent menu, report ID and a
 * Settings list to the inherited column selections. Subclasses use Settings as positional slots
 * that they fill in Reset and check in IsValid. The copy constructor copies a source and falls
 * back to Reset when the copy is not valid.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using ApexBaseClasses;
using System.Runtime.Serialization.Formatters.Binary;

namespace WellaRia
{
	[Serializable]
	public class ReportTemplate3 : ReportColumnPersistentSelections, IReportTemplateListItem, IListItem
	{
		public CustomReportBasisEnum BasisID;
		public CustomReportFlagEnum Flags;
		public CustomReportMenuEnum ParentMenuID;
		public int ReportID;
		protected ArrayList Settings;

		int IListItem.Key { get { return (ReportID); } }

		string IListItem.Text 
		{ 
			get { return (Name); }
			set { Name = value; }
		}

		public string Name = "";

		/// <summary>
		/// A null source gives a freshly reset template instead of an exception.
		/// </summary>
		public ReportTemplate3(ReportTemplate3 source)
		{
			if (source == null)
			{
				Reset();
				return;
			}
			source.CopyTo(this);
			if (!IsValid())
				Reset();
		}

		public ReportTemplate3()
		{
			Reset();
		}

		public override bool IsValid()
		{
			bool bValid = base.IsValid();
			bValid = bValid && this.Name != null && this.Settings != null;
			return bValid;
		}

		/// <summary>
		/// Subclasses that can list their columns must override this, because the base always
		/// throws.
		/// </summary>
		public virtual ReportColumnCollection GetReportColumnCollection(SqlConnection openConnection)
		{
			throw new ApplicationException("Override GetReportColumnCollection");
		}

		CustomReportBasisEnum IReportTemplateListItem.BasisID
		{
			get { return(BasisID); }
		}

		string IReportTemplateListItem.Name
		{
			get { return(Name); }
		}

		int IReportTemplateListItem.ReportID
		{
			get { return(ReportID); }
		}

		bool IReportTemplateListItem.Default
		{
			get { return((Flags & CustomReportFlagEnum.Default) != 0); }
		}

		CustomReportMenuEnum IReportTemplateListItem.ParentMenuID
		{
			get { return(ParentMenuID); }
		}

		public virtual CustomReportMenuEnum GetDefaultParentMenuID()
		{
			return(CustomReportMenuEnum.Modified);
		}

		/// <summary>
		/// Goes through an int because MathUtilities.SetFlag takes an int by reference, then casts
		/// the result back.
		/// </summary>
		public void SetFlag(CustomReportFlagEnum flag, bool raise)
		{
			int nFlags = (int)Flags;
			MathUtilities.SetFlag(ref nFlags, (int)flag, raise);
			Flags = (CustomReportFlagEnum)nFlags;
		}

		public bool IsFlagSet(CustomReportFlagEnum flag)
		{
			return((Flags & flag) != 0);
		}

		/// <summary>
		/// ParentMenuID comes from a virtual call, so each subclass picks its own default. Setting
		/// Flags to 0 clears every flag. Name and ReportID are left as they are.
		/// </summary>
		public override void Reset()
		{
			base.Reset ();
			Settings = new ArrayList();
			ParentMenuID = GetDefaultParentMenuID();
			BasisID = CustomReportBasisEnum.TabularEmployeeReport;
			Flags = 0;
		}

		/// <summary>
		/// Settings items are added by reference, so reference-type entries end up shared between
		/// source and target.
		/// </summary>
		public void CopyTo(ReportTemplate3 target)
		{
			Debug.AssertIfNull(target, "target");

			base.CopyTo (target);
			target.Name = this.Name;
			target.BasisID = this.BasisID;
			target.Flags = this.Flags;
			target.ReportID = this.ReportID;
			target.ParentMenuID = this.ParentMenuID;
			target.Settings.Clear();
			foreach (object o in this.Settings)
				target.Settings.Add(o);
		}
	}
}
