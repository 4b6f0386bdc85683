namespace Apex32BitBOs
{
	/// <summary>
	/// A person field kept outside the person's own row, listed as a report column.
	/// </summary>
	public class SecondaryPersonColumn
	{
		public string ColumnName;
		public ReportTemplateFieldTypeEnum TypeID;
		public int FieldID;
	}
}
