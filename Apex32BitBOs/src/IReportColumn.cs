/*
 * A read-only contract for a column's texts, group, order and field ID.
 */
namespace Apex32BitBOs
{
	public interface IReportColumn
	{
		string Column { get; }
		string Caption { get; }
		string Group { get; }
		string Example { get; }
		int Order { get; }
		int FieldID { get; }
	}
}
