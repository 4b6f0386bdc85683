using System.Data.SqlClient;
using ApexBaseClasses;

namespace Apex32BitBOs
{
	/// <summary>
	/// A batch is a set of people gathered once and then read by its ID.
	/// </summary>
	public class Batches
	{
		/// <summary>
		/// Gathers the active people, the inactive ones, or (TriState.Null) everyone; returns the
		/// batch's ID.
		/// </summary>
		public static int Prepare(SqlConnection openConnection, TriState active)
		{
			return Data.ExecuteCommandReturnInt(openConnection, "spBatchPrepare", "@active", active, "@batch_id");
		}

		/// <summary>
		/// The batch's people: Key is the PersonID, Text the name.
		/// </summary>
		public static ListItem[] List(SqlConnection openConnection, int batchID)
		{
			return ListItems.List(Data.ExecuteCommandReturnReader(openConnection, "spBatchList", "@batch_id", batchID), "Name", "PersonID");
		}

		public static void Delete(SqlConnection openConnection, int batchID)
		{
			Data.ExecuteCommand(openConnection, "spBatchDelete", "@batch_id", batchID);
		}
	}
}
