/*
 * Holds a report's selected, sort and descending column IDs and uses a ReportColumnCollection to
 * turn them into names, a bracketed comma-separated sort string, or a readable summary. Every
 * conversion skips IDs that have no matching column. The arrays start empty, and InsureSelection
 * replaces SelectedColumnIDs rather than editing it.
 */
using System;
using System.Text;
using System.Collections;

namespace WellaRia
{
	public class ReportColumnSelections : Apex32BitBOs.IReportColumnSelections
	{
		public int[] SelectedColumnIDs;
		public int[] SortColumnIDs;
		public int[] DescColumnIDs;

		int[] Apex32BitBOs.IReportColumnSelections.SelectedColumnIDs
		{
			get {return SelectedColumnIDs;}
		}

		public void CopyTo(ReportColumnPersistentSelections settings, ReportColumnCollection reportColumns)
		{
			if (settings == null) throw new ApplicationException("settings was null.");
			if (reportColumns == null) throw new ApplicationException("reportColumns was null.");

			settings.SelectedColumns = reportColumns.GetColumnNamesFromColumnIDs(SelectedColumnIDs);
			settings.SortColumns = reportColumns.GetColumnNamesFromColumnIDs(SortColumnIDs);
			settings.DescColumns = reportColumns.GetColumnNamesFromColumnIDs(DescColumnIDs);
		}

		/// <summary>
		/// Ensures that the column or one of its aliases is selected, and puts the column's ID
		/// first when none is. An unknown column returns with no change, and unknown aliases are
		/// skipped.
		/// </summary>
		public void InsureSelection(string column, ReportColumnCollection reportColumns, params string[] aliases)
		{
			if (column == null)
				throw new ApplicationException("column was null.");
			if (reportColumns == null)
				throw new ApplicationException("reportColumns was null.");

			ReportColumn oMatchingColumn = reportColumns[column];
			if (oMatchingColumn == null)
				return;

			ArrayList oSelectedColumnIDsList = new ArrayList(SelectedColumnIDs);
			// Works on a sorted copy because BinarySearch needs sorted input.
			oSelectedColumnIDsList.Sort();
			bool bFound = false;
			ReportColumn report_column = oMatchingColumn;
			// Runs aliases.Length + 1 times: step 0 checks the column itself, and each later step
			// checks the alias loaded at the end of the step before. With selected {7, 3}, column
			// ID 5 and alias ID 3, step 0 misses and step 1 finds 3, so nothing changes. Without
			// that alias the array becomes {5, 7, 3}.
			for (int n = 0; n <= aliases.Length; n++)
			{
				if (report_column != null && oSelectedColumnIDsList.BinarySearch(report_column.FieldID) >= 0)
				{
					bFound = true;
					break;
				}
				if (n < aliases.Length)
					report_column = reportColumns[aliases[n]];
			}
			if (!bFound)
			{
				ArrayList oNewSelectedColumnIDsList = new ArrayList();
				oNewSelectedColumnIDsList.Add(oMatchingColumn.FieldID);
				oNewSelectedColumnIDsList.AddRange(SelectedColumnIDs);
				SelectedColumnIDs = (int[])oNewSelectedColumnIDsList.ToArray(typeof(System.Int32));
			}
		}

		/// <summary>
		/// Sort IDs {4, 2}, named A and B, with 2 descending produce "[A],[B] DESC". The string
		/// follows SortColumnIDs order and is empty when no ID matches.
		/// </summary>
		public string GetSortString(Apex32BitBOs.IReportColumnCollection reportColumns)
		{
			if (reportColumns == null)
				throw new ApplicationException("reportColumns was null.");

			ArrayList DescColumnIDsList = new ArrayList(DescColumnIDs);
			DescColumnIDsList.Sort();
			StringBuilder sb = new StringBuilder();

			foreach (int nSortColumnID in SortColumnIDs)
			{
				if (!reportColumns.Contains(nSortColumnID))
					continue;
				Apex32BitBOs.IReportColumn oReportColumn = reportColumns[nSortColumnID];
				if (sb.Length > 0)
					sb.Append(",");
				sb.Append("[");
				sb.Append(oReportColumn.Column);
				sb.Append("]");
				if (DescColumnIDsList.BinarySearch(nSortColumnID) >= 0)
					sb.Append(" DESC");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Lists captions in SelectedColumnIDs order and marks sorted columns ASC or DESC. Returns
		/// "None" when no selected ID matches a column.
		/// </summary>
		public string GetDescription(ReportColumnCollection reportColumns)
		{
			if (reportColumns == null)
				throw new ApplicationException("reportColumns was null.");

			ArrayList DescColumnIDsList = new ArrayList(DescColumnIDs);
			ArrayList SortColumnIDsList = new ArrayList(SortColumnIDs);
			DescColumnIDsList.Sort();
			SortColumnIDsList.Sort();
			StringBuilder sb = new StringBuilder(128);

			foreach (int column_id in SelectedColumnIDs)
			{
				if (reportColumns.Contains(column_id))
				{
					if (sb.Length > 0)
						sb.Append(", ");
					ReportColumn oReportColumn = reportColumns[column_id];
					sb.Append(oReportColumn.Caption);
					if (SortColumnIDsList.BinarySearch(column_id) >= 0)
					{
						if (DescColumnIDsList.BinarySearch(column_id) >= 0)
							sb.Append(" DESC");
						else
							sb.Append(" ASC");
					}
				}
			}
			if (sb.Length == 0)
				return "None";
			return sb.ToString();
		}

		/// <summary>
		/// Starts with empty arrays so the methods can run before any selection is set.
		/// </summary>
		public ReportColumnSelections()
		{
			SelectedColumnIDs = new int[0];
			SortColumnIDs = new int[0];
			DescColumnIDs = new int[0];
		}
	}
}
