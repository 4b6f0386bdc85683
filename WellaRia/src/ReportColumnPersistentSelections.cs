using System;

namespace WellaRia
{	
	/// <summary>
	/// Summary description for ReportColumnPersistentSelections.
	/// </summary>
	[Serializable()]
	public class ReportColumnPersistentSelections
	{
		/// <summary>
		/// Persisted in the format ["property1.alias", "property2.alias", "property3.alias"];
		/// </summary>
		public string[] SelectedColumns;
		/// <summary>
		/// Persisted in the format ["property1.alias", "property2.alias", "property3.alias"];
		/// </summary>
		public string[] SortColumns;
		/// <summary>
		/// Persisted in the format ["property1.alias", "property2.alias", "property3.alias"];
		/// </summary>
		public string[] DescColumns;
		#region Public Methods

		public ReportColumnPersistentSelections()
		{
			// Starting from empty arrays rather than null keeps every array non-null for callers.
			Reset();
		}

		public void CopyTo(ReportColumnPersistentSelections target)
		{
			// The arrays are shared rather than copied, so changing an element through either
			// object shows in both.
			target.SelectedColumns = SelectedColumns;
			target.SortColumns = SortColumns;
			target.DescColumns = DescColumns;
		}

		public ReportColumnSelections GetColumnIDs(ReportColumnCollection reportColumns)
		{
			ReportColumnSelections reportColumnSelections = new ReportColumnSelections();
			reportColumnSelections.SelectedColumnIDs = reportColumns.GetColumnIDsFromColumnNames(SelectedColumns);
			reportColumnSelections.SortColumnIDs = reportColumns.GetColumnIDsFromColumnNames(SortColumns);
			reportColumnSelections.DescColumnIDs = reportColumns.GetColumnIDsFromColumnNames(DescColumns);
			return reportColumnSelections;
		}

		public virtual bool IsValid()
		{
			// At least one selected column is required. Sort and descending lists may be empty but
			// not null, so a freshly reset instance is never valid.
			bool ret = (SelectedColumns != null && 
				SelectedColumns.Length > 0 &&
				SortColumns != null &&
				DescColumns != null);
			return ret;
		}

		public virtual void Reset()
		{
			SelectedColumns = new string[]{};
			SortColumns = new string[]{};
			DescColumns = new string[]{};
		}
		#endregion
	}
}
