/*
 * Looks up report columns by column ID, with a membership test.
 */
namespace Apex32BitBOs
{
	public interface IReportColumnCollection
	{
		IReportColumn this[int columnID] { get; }
		bool Contains(int columnID);
	}
}
