using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace ApexBaseClasses
{
	/// <summary>
	/// Reads selection lists (a text column and an int key column) from stored procedures.
	/// </summary>
	public class ListItems
	{
		/// <summary>
		/// Reads every row and closes the reader; the caller doesn't.
		/// </summary>
		public static ListItem[] List(IDataReader reader, string textColumn, string keyColumn)
		{
			ArrayList list = new ArrayList();
			try
			{
				int iTextOrdinal = reader.GetOrdinal(textColumn);
				int iKeyOrdinal = reader.GetOrdinal(keyColumn);
				while (reader.Read())
					list.Add(new ListItem(reader.GetString(iTextOrdinal), reader.GetInt32(iKeyOrdinal)));
			}
			finally
			{
				reader.Close();
			}
			return (ListItem[])list.ToArray(typeof(ListItem));
		}

		public static ListItem[] List(SqlConnection openConnection, string textColumn, string keyColumn, string storedProc)
		{
			return List(Data.CreateSqlCommand(storedProc, openConnection), textColumn, keyColumn);
		}

		public static ListItem[] List(SqlCommand command, string textColumn, string keyColumn)
		{
			return List(command.ExecuteReader(), textColumn, keyColumn);
		}

		/// <summary>
		/// The first row for the given int parameter, or null when there is none.
		/// </summary>
		public static ListItem Select(SqlConnection openConnection, string textColumn, string keyColumn, string storedProc, string parameterName, int value)
		{
			ListItem[] items = List(Data.ExecuteCommandReturnReader(openConnection, storedProc, parameterName, value), textColumn, keyColumn);
			if (items.Length == 0)
				return null;
			return items[0];
		}
	}
}
