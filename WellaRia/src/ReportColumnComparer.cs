/*
 * Orders ReportColumn objects for non-generic sorts by the field chosen in SortColumn, breaks ties
 * with Order, and reverses everything when Descending is set.
 */
using System;
using System.Collections;

namespace WellaRia
{
	public class ReportColumnComparer : IComparer
	{
		public ReportColumnFieldEnum SortColumn = ReportColumnFieldEnum.Order;
		public bool Descending = false;

		public ReportColumnComparer()
		{
		}

		public int Compare(Object a, Object b)
		{
			ReportColumn oX = a as ReportColumn;
			ReportColumn oY = b as ReportColumn;
			// Anything that is not a ReportColumn, null included, compares as equal.
			if (oX == null || oY == null)
				return 0;

			int nResult;
			switch (SortColumn)
			{
				case ReportColumnFieldEnum.Caption:
					nResult = oX.Caption.CompareTo(oY.Caption);
					break;
				case ReportColumnFieldEnum.Column:
					nResult = oX.Column.CompareTo(oY.Column);
					break;
				case ReportColumnFieldEnum.Example:
					nResult = oX.Example.CompareTo(oY.Example);
					break;
				case ReportColumnFieldEnum.Group:
					nResult = oX.Group.CompareTo(oY.Group);
					break;
				case ReportColumnFieldEnum.FieldID:
					nResult = oX.FieldID.CompareTo(oY.FieldID);
					break;
				// The default SortColumn, Order, has no case and lands here, so the tie-break
				// below does all the comparing.
				default:
					nResult = 0;
					break;
			}
			if (nResult == 0)
				nResult = oX.Order.CompareTo(oY.Order);

			// Negating after the tie-break means columns with equal keys also come out in reverse
			// Order.
			if (Descending)
				nResult = -nResult;

			return nResult;
		}
	}
}
