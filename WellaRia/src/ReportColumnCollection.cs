/*
 * Keeps report column definitions, loaded from a stored procedure or added in code, and indexes
 * each one by numeric ID, by name and by group. Requery clears every index and refills it row by
 * row through ReportColumnOrdinals. Add builds a column by hand. Both end in MyAdd, which updates
 * the two hashtables, the group table and the base list together. Lookups, the ID and name
 * translations and GetColumnsInGroup all read those shared tables. GetColumnsInGroup sorts a group
 * by Order on first request and caches the result on the group.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Apex32BitBOs;

namespace WellaRia
{
	public class ReportColumnCollection : CollectionBase, IReportColumnCollection
	{
		/// <summary>
		/// Translates IDs to names and keeps the input order. An ID with no loaded column is
		/// skipped, so the result can be shorter than the input: IDs {4, 99} with only 4 loaded
		/// give one name. GetColumnIDsFromColumnNames follows the same rule for names.
		/// </summary>
		public string[] GetColumnNamesFromColumnIDs(int[] columnIDs)
		{
			ArrayList alColumnNames = new ArrayList(columnIDs.Length);
			foreach (int column_id in columnIDs)
			{
				if (m_oExtendedColumnsHashedByColumnID.Contains(column_id))
				{
					ReportColumn oReportColumn = (ReportColumn)m_oExtendedColumnsHashedByColumnID[column_id];
					alColumnNames.Add(oReportColumn.Column);
				}
			}
			return (string[])alColumnNames.ToArray(typeof(string));
		}

		public int[] GetColumnIDsFromColumnNames(string[] columns)
		{
			ArrayList alColumnIDs = new ArrayList(columns.Length);
			foreach (string column_name in columns)
			{
				if (m_oExtendedColumnsHashedByColumnName.Contains(column_name))
				{
					ReportColumn oReportColumn = (ReportColumn)m_oExtendedColumnsHashedByColumnName[column_name];
					alColumnIDs.Add(oReportColumn.FieldID);
				}
			}
			return (int[])alColumnIDs.ToArray(typeof(int));
		}

		/// <summary>
		/// The name and ID indexes hold the last column added with each key, while the base List
		/// keeps every column, duplicates included.
		/// </summary>
		private Hashtable m_oExtendedColumnsHashedByColumnName = new Hashtable();
		private Hashtable m_oExtendedColumnsHashedByColumnID = new Hashtable();
		private Hashtable m_oGroupsHashedByName = new Hashtable();
		/// <summary>
		/// Holds group names in the order each group was first seen, not alphabetically, and Groups
		/// returns that order.
		/// </summary>
		private ArrayList m_oGroupsSorted = new ArrayList();

		public ReportColumnCollection()
		{
		}

		/// <summary>
		/// Clears every index before querying, so a failed query leaves the collection empty or
		/// holding only the rows read before the failure. Any exception is rethrown as an
		/// ApplicationException carrying the procedure name, and that includes a missing result
		/// column.
		/// </summary>
		public void Requery(SqlConnection openConnection, string storedProc)
		{
			if (openConnection == null)
				throw new ApplicationException("openConnection was null.");
			if (storedProc == null)
				throw new ApplicationException("storedProc was null.");

			m_oExtendedColumnsHashedByColumnID.Clear();
			m_oExtendedColumnsHashedByColumnName.Clear();
			m_oGroupsHashedByName.Clear();
			m_oGroupsSorted.Clear();
			this.List.Clear();

			using (SqlCommand oCmd = openConnection.CreateCommand())
			{
				oCmd.CommandText = storedProc;
				oCmd.CommandType = System.Data.CommandType.StoredProcedure;
				try
				{
					using (IDataReader rdr = oCmd.ExecuteReader())
					{
						// Order comes from row position starting at 0, so the procedure's row
						// order decides column order.
						int column_order = 0;
						ReportColumnOrdinals o = new ReportColumnOrdinals(rdr);
						while (rdr.Read())
						{
							ReportColumn oColumn = new ReportColumn();
							o.FillObjectFromReader(oColumn, rdr, ref column_order);
							MyAdd(oColumn);
						}
					}
				}
				catch (Exception ex)
				{
					throw new ApplicationException(ex.Message + ". Stored Proc=" + storedProc, ex);
				}
			}
		}

		/// <summary>
		/// Starts at 1 and feeds both FieldID and Order, so the first Add gets ID 1 and Order 1 and
		/// the second gets 2 and 2. Requery does not reset it.
		/// </summary>
		private int m_iLastManualOrder = 1;
		public void Add(string column, string caption, string group, string example)
		{
			ReportColumn newColumn = new ReportColumn();
			newColumn.FieldID = m_iLastManualOrder;
			newColumn.Column = column;
			newColumn.Caption = caption;
			newColumn.Group = group;
			newColumn.Example = example;
			newColumn.Order = m_iLastManualOrder++;
			MyAdd(newColumn);
		}

		/// <summary>
		/// Every column passes through here, which keeps the hashtables, group data and base list
		/// in step. A new group takes the column's Order as its MinOrder, and later columns lower
		/// it when theirs is smaller.
		/// </summary>
		private void MyAdd(ReportColumn column)
		{
			m_oExtendedColumnsHashedByColumnID[column.FieldID] = column;
			m_oExtendedColumnsHashedByColumnName[column.Column] = column;
			MyGroup oGroup;
			if (m_oGroupsHashedByName.Contains(column.Group))
			{
				oGroup = (MyGroup)m_oGroupsHashedByName[column.Group];
				if (column.Order < oGroup.MinOrder)
					oGroup.MinOrder = column.Order;
			}
			else
			{
				oGroup = new MyGroup();
				oGroup.Group = column.Group;
				oGroup.MinOrder = column.Order;
				m_oGroupsHashedByName[column.Group] = oGroup;
				m_oGroupsSorted.Add(oGroup.Group);
			}
			oGroup.Columns.Add(column);
			this.List.Add(column);
		}

		public bool Contains(string columnName)
		{
			return m_oExtendedColumnsHashedByColumnName.Contains(columnName);
		}

		/// <summary>
		/// Hashtable indexing returns null for a missing key, so an unknown name or ID yields null
		/// rather than an exception.
		/// </summary>
		public ReportColumn this[string columnName]
		{
			get {return (ReportColumn)m_oExtendedColumnsHashedByColumnName[columnName];}
		}

		public bool Contains(int columnID)
		{
			return m_oExtendedColumnsHashedByColumnID.Contains(columnID);
		}

		public ReportColumn this[int columnID]
		{
			get {return (ReportColumn)m_oExtendedColumnsHashedByColumnID[columnID];}
		}

		Apex32BitBOs.IReportColumn Apex32BitBOs.IReportColumnCollection.this[int columnID]
		{
			get {return (ReportColumn)m_oExtendedColumnsHashedByColumnID[columnID];}
		}

		public string[] Groups
		{
			get {return (string[])m_oGroupsSorted.ToArray(typeof(string));}
		}

		/// <summary>
		/// Throws for an unknown group. The insertion sort places each column after the last entry
		/// whose Order is not greater, so equal Orders keep insertion order: Orders 5, 2, 5 build
		/// [5], then [2,5], then [2,5,5]. Every call returns the same cached array.
		/// </summary>
		public ReportColumn[] GetColumnsInGroup(string group)
		{
			if (!m_oGroupsHashedByName.Contains(group))
				throw new ApplicationException("Group " + group + " does not exist.");

			MyGroup oGroup = (MyGroup)m_oGroupsHashedByName[group];
			if (oGroup.SortedColumns == null)
			{
				ArrayList oTempSortedColumnsList = new ArrayList();
				foreach (ReportColumn column in oGroup.Columns)
				{
					int v = oTempSortedColumnsList.Count;
					for (int n = oTempSortedColumnsList.Count - 1; n >= 0; n--)
					{
						if (((ReportColumn)oTempSortedColumnsList[n]).Order <= column.Order)
							break;
						else
							v = n;
					}
					oTempSortedColumnsList.Insert(v, column);
				}
				oGroup.SortedColumns = new ReportColumn[oTempSortedColumnsList.Count];
				int nTempIndex = 0;
				foreach (ReportColumn column in oTempSortedColumnsList)
				{
					oGroup.SortedColumns[nTempIndex++] = column;
				}
			}
			return oGroup.SortedColumns;
		}

		private class MyGroup
		{
			public string Group;
			public int MinOrder;
			public ArrayList Columns = new ArrayList();
			public ReportColumn[] SortedColumns = null;
		}

		/// <summary>
		/// Resolves the six result column ordinals once per reader so that each row is read by
		/// index. GetOrdinal throws if the result lacks any of these columns.
		/// </summary>
		private class ReportColumnOrdinals
		{
			private int m_iColIDOrdinal;
			private int m_iNameOrdinal;
			private int m_iCaptionOrdinal;
			private int m_iExampleOrdinal;
			private int m_iGroupOrdinal;
			private int m_iFlagsOrdinal;

			public ReportColumnOrdinals(IDataReader reader)
			{
				m_iColIDOrdinal = reader.GetOrdinal("colID");
				m_iNameOrdinal = reader.GetOrdinal("Name");
				m_iCaptionOrdinal = reader.GetOrdinal("Caption");
				m_iExampleOrdinal = reader.GetOrdinal("Example");
				m_iGroupOrdinal = reader.GetOrdinal("Group");
				m_iFlagsOrdinal = reader.GetOrdinal("Flags");
			}

			/// <summary>
			/// GetString and GetInt32 do not accept database nulls, so a null in any of these
			/// fields fails the read. The increment of order gives consecutive rows consecutive
			/// Order values.
			/// </summary>
			public void FillObjectFromReader(ReportColumn schema, IDataReader reader, ref int order)
			{
				schema.Caption = reader.GetString(m_iCaptionOrdinal);
				schema.Column = reader.GetString(m_iNameOrdinal);
				schema.FieldID = reader.GetInt32(m_iColIDOrdinal);
				schema.Example = reader.GetString(m_iExampleOrdinal);
				schema.Flags = (ReportColumnCollectionFlagsEnum)reader.GetInt32(m_iFlagsOrdinal);
				schema.Group = reader.GetString(m_iGroupOrdinal);
				schema.Order = order++;
			}
		}
	}

	/// <summary>
	/// Holds plain data for one column. The interface exposes every field except Flags through
	/// read-only getters.
	/// </summary>
	public class ReportColumn : Apex32BitBOs.IReportColumn
	{
		public string Column;
		public string Caption;
		public string Group;
		public string Example;
		public int Order;
		public int FieldID;
		public ReportColumnCollectionFlagsEnum Flags;

		string Apex32BitBOs.IReportColumn.Column
		{
			get {return Column;}
		}

		string Apex32BitBOs.IReportColumn.Caption
		{
			get {return Caption;}
		}

		string Apex32BitBOs.IReportColumn.Group
		{
			get {return Group;}
		}

		string Apex32BitBOs.IReportColumn.Example
		{
			get {return Example;}
		}

		int Apex32BitBOs.IReportColumn.Order
		{
			get {return Order;}
		}

		int Apex32BitBOs.IReportColumn.FieldID
		{
			get {return FieldID;}
		}
	}
}
