namespace Apex32BitBOs
{
	/// <summary>
	/// The text of a secondary field, with what the current user may do with it.
	/// </summary>
	public class SecondaryPersonValue
	{
		public ReportTemplateFieldTypeEnum TypeID;
		public int FieldID;
		public ReadWriteCreateDeleteEnum Permission;
		public string Value;
	}
}
