/*
 * Tests the report column model: a four-column fixture is indexed by ID, name and group, sorted
 * with ReportColumnComparer on each field, and converted between ID-based selections and
 * name-based persistent selections. Columns() builds a fresh collection for every test. IDs follow
 * the order in which columns are added: Last Name 1, Hired 2, First Name 3, Department 4. Every ID
 * array asserted below depends on that numbering. The persistent selections are converted back to
 * IDs and must match what went in.
 */
using System;
using System.Collections;
using WellaRia;
using Xunit;

namespace Tests
{
	public class ReportColumnTests
	{
		/// <summary>
		/// Add takes column name, caption, group and example value in that order, read back as
		/// Column, Caption, Group and Example.
		/// </summary>
		internal static ReportColumnCollection Columns()
		{
			ReportColumnCollection columns = new ReportColumnCollection();
			columns.Add("Last Name", "Last", "Name", "Smith");
			columns.Add("Hired", "Hire date", "Work", "1/1/2020");
			columns.Add("First Name", "First", "Name", "Ann");
			columns.Add("Department", "Dept", "Work", "Sales");
			return columns;
		}

		[Fact]
		public void CollectionIndexesColumnsByIDNameAndGroup()
		{
			ReportColumnCollection columns = Columns();
			Assert.Equal(4, columns.Count);
			Assert.Equal("Hired", columns[2].Column);
			Assert.Equal(3, columns["First Name"].FieldID);
			Assert.True(columns.Contains("Department"));
			Assert.False(columns.Contains(9));
			// Groups lists each group once, in the order first seen, so Name (from column 1) comes
			// before Work.
			Assert.Equal(new string[] { "Name", "Work" }, columns.Groups);
			ReportColumn[] work = columns.GetColumnsInGroup("Work");
			Assert.Equal(new string[] { "Hired", "Department" }, Array.ConvertAll(work, c => c.Column));
			// Unknown IDs are dropped and the input order is kept, so 2, 7, 1 gives Hired then
			// Last Name.
			Assert.Equal(new string[] { "Hired", "Last Name" }, columns.GetColumnNamesFromColumnIDs(new int[] { 2, 7, 1 }));
			// Unknown names vanish the same way, so Department, Nope, Last Name maps to 4, 1.
			Assert.Equal(new int[] { 4, 1 }, columns.GetColumnIDsFromColumnNames(new string[] { "Department", "Nope", "Last Name" }));
			// An unknown group throws ApplicationException instead of returning an empty array.
			ApplicationException ex = Assert.Throws<ApplicationException>(() => columns.GetColumnsInGroup("Pay"));
			Assert.Equal("Group Pay does not exist.", ex.Message);
		}

		[Fact]
		public void ComparerSortsByFieldWithOrderTiesAndDescending()
		{
			ReportColumnCollection columns = Columns();
			// Sort reorders this list, not the collection, so columns[2] and columns[3] below
			// still mean Hired and First Name.
			ArrayList list = new ArrayList(columns);
			ReportColumnComparer comparer = new ReportColumnComparer();
			comparer.SortColumn = ReportColumnFieldEnum.Caption;
			list.Sort(comparer);
			Assert.Equal("Dept", ((ReportColumn)list[0]).Caption);
			comparer.SortColumn = ReportColumnFieldEnum.Group;
			list.Sort(comparer);
			// Ties within a group fall back to FieldID order: Name holds 1 and 3, Work holds 2 and
			// 4, giving 1, 3, 2, 4.
			Assert.Equal(new int[] { 1, 3, 2, 4 }, FieldIDs(list));
			comparer.Descending = true;
			list.Sort(comparer);
			// Descending reverses the whole order, ties included, giving 4, 2, 3, 1.
			Assert.Equal(new int[] { 4, 2, 3, 1 }, FieldIDs(list));
			comparer.Descending = false;
			comparer.SortColumn = ReportColumnFieldEnum.Example;
			list.Sort(comparer);
			// Examples compare as text, so the date string sorts before the three word values,
			// giving 2, 3, 4, 1.
			Assert.Equal(new int[] { 2, 3, 4, 1 }, FieldIDs(list));
			comparer.SortColumn = ReportColumnFieldEnum.Column;
			// By Column, Hired is greater than First Name. By FieldID, 2 is less than 3, so the
			// two fields order this pair in opposite directions.
			Assert.True(comparer.Compare(columns[2], columns[3]) > 0);
			comparer.SortColumn = ReportColumnFieldEnum.FieldID;
			Assert.True(comparer.Compare(columns[2], columns[3]) < 0);
			// Comparing with something that is not a column returns 0 instead of throwing.
			Assert.Equal(0, comparer.Compare(columns[2], "x"));
		}

		/// <summary>
		/// ToArray(Type) returns Array, so the cast to ReportColumn[] is needed before ConvertAll.
		/// </summary>
		private static int[] FieldIDs(ArrayList list)
		{
			return Array.ConvertAll((ReportColumn[])list.ToArray(typeof(ReportColumn)), c => c.FieldID);
		}

		[Fact]
		public void SelectionsInsureDescribeAndSort()
		{
			ReportColumnCollection columns = Columns();
			ReportColumnSelections selections = new ReportColumnSelections();
			// With nothing selected or sorted, the description is None.
			Assert.Equal("None", selections.GetDescription(columns));
			selections.SelectedColumnIDs = new int[] { 4, 1 };
			// Last Name (ID 1) is already selected, and First Name is not added: the IDs stay 4,
			// 1.
			selections.InsureSelection("First Name", columns, "Last Name");
			Assert.Equal(new int[] { 4, 1 }, selections.SelectedColumnIDs);
			// When the second name is unknown, Hired is added at the front, giving 2, 4, 1.
			selections.InsureSelection("Hired", columns, "Nope");
			Assert.Equal(new int[] { 2, 4, 1 }, selections.SelectedColumnIDs);
			// An unknown column with no alternative leaves the three IDs unchanged.
			selections.InsureSelection("Nope", columns);
			Assert.Equal(3, selections.SelectedColumnIDs.Length);
			selections.SortColumnIDs = new int[] { 1, 9, 2 };
			selections.DescColumnIDs = new int[] { 2 };
			// Sort ID 9 is unknown and dropped. Names are bracketed, Hired is listed in
			// DescColumnIDs and gets DESC, and Last Name gets no suffix.
			Assert.Equal("[Last Name],[Hired] DESC", selections.GetSortString(columns));
			// Captions follow selection order 2, 4, 1. A sorted column gets ASC or DESC, and Dept,
			// which is not in the sort list, gets none.
			Assert.Equal("Hire date DESC, Dept, Last ASC", selections.GetDescription(columns));

			ReportColumnPersistentSelections persistent = new ReportColumnPersistentSelections();
			Assert.False(persistent.IsValid());
			// CopyTo turns IDs into names, and that is what makes the empty persistent object
			// valid.
			selections.CopyTo(persistent, columns);
			Assert.True(persistent.IsValid());
			Assert.Equal(new string[] { "Hired", "Department", "Last Name" }, persistent.SelectedColumns);
			Assert.Equal(new string[] { "Last Name", "Hired" }, persistent.SortColumns);
			// Mapping names back gives sort IDs 1, 2, because the unknown 9 did not survive the
			// copy.
			ReportColumnSelections back = persistent.GetColumnIDs(columns);
			Assert.Equal(selections.SelectedColumnIDs, back.SelectedColumnIDs);
			Assert.Equal(new int[] { 1, 2 }, back.SortColumnIDs);
			Assert.Equal(new int[] { 2 }, back.DescColumnIDs);
			// A null sort list makes the persistent selections invalid.
			persistent.SortColumns = null;
			Assert.False(persistent.IsValid());
		}
	}
}
