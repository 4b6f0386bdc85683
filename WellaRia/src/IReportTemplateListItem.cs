namespace WellaRia
{
	/// <summary>
	/// What a list of saved report templates shows of each, whether the whole template or only
	/// its list entry is loaded.
	/// </summary>
	public interface IReportTemplateListItem
	{
		CustomReportBasisEnum BasisID { get; }
		string Name { get; }
		int ReportID { get; }
		bool Default { get; }
		CustomReportMenuEnum ParentMenuID { get; }
	}
}
