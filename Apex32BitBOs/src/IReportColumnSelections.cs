/*
 * Exposes only the array of selected column IDs, nothing more.
 */
namespace Apex32BitBOs
{
	public interface IReportColumnSelections
	{
		int[] SelectedColumnIDs { get; }
	}
}
