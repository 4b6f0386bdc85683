/*
 * Runs person and report classes against the database from Db.Open. It covers custom fields listed
 * as secondary person columns and values, report column lists loaded through a named stored
 * procedure, and employee report templates. A template's settings are saved in a binary Fields
 * column and read back with BinaryFormatter. Rows are added through Db.Scalar with RETURNING to
 * get their new IDs.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Apex32BitBOs;
using WellaRia;
using Xunit;

namespace Tests
{
	public class PeopleReportTests
	{
		[Fact]
		public void SecondaryFieldsListColumnsAndValues()
		{
			using (SqlConnection connection = Db.Open())
			{
				int field = (int)Db.Scalar(connection, "INSERT INTO dbo.CustomField ([Field]) VALUES ('Shirt size') RETURNING [FieldID]");
				int person = (int)Db.Scalar(connection, "INSERT INTO dbo.Person ([Last Name]) VALUES ('Sized') RETURNING [PersonID]");
				Db.Scalar(connection, "INSERT INTO dbo.PersonCustomField VALUES (@person, @field, 'XL')", "@person", person, "@field", field);
				SecondaryPersonColumn column = Array.Find(PeopleRows.ListSecondaryColumns(connection), c => c.FieldID == field);
				Assert.Equal("Shirt size", column.ColumnName);
				Assert.Equal((ReportTemplateFieldTypeEnum)1, column.TypeID);
				SecondaryPersonValue value = Array.Find(PeopleRows.ListSecondaryValues(connection, 0), v => v.FieldID == field);
				Assert.Equal("XL", value.Value);
				// The value row comes with full read, write, create and delete permission.
				Assert.Equal(ReadWriteCreateDeleteEnum.Read | ReadWriteCreateDeleteEnum.Write | ReadWriteCreateDeleteEnum.Create | ReadWriteCreateDeleteEnum.Delete, value.Permission);
			}
		}

		[Fact]
		public void ReportColumnsAreRequeriedFromTheDatabase()
		{
			using (SqlConnection connection = Db.Open())
			{
				ReportColumnCollection columns = new ReportColumnCollection();
				columns.Requery(connection, "spReportColumnListEmployee");
				// Requerying twice still gives 6 columns, so each call replaces the list rather
				// than adding to it.
				columns.Requery(connection, "spReportColumnListEmployee");
				Assert.Equal(6, columns.Count);
				Assert.Equal(new string[] { "Name", "Work", "Contact" }, columns.Groups);
				Assert.Equal("Employee number", columns["Employee Number"].Caption);
				// An integer index is by position and a string index is by column name; the fourth
				// column has Order 2.
				Assert.Equal(2, columns[3].Order);
				// A failing procedure is wrapped in an ApplicationException whose message ends
				// with the procedure name and whose inner exception is the SqlException; a null
				// connection also gives ApplicationException.
				ApplicationException ex = Assert.Throws<ApplicationException>(() => columns.Requery(connection, "spReportColumnListNothing"));
				Assert.EndsWith(". Stored Proc=spReportColumnListNothing", ex.Message);
				Assert.IsType<SqlException>(ex.InnerException);
				Assert.Throws<ApplicationException>(() => columns.Requery(null, "spReportColumnListEmployee"));
			}
		}

		[Fact]
		public void TemplatesAreSavedWithTheirFields()
		{
			using (SqlConnection connection = Db.Open())
			{
				ReportTemplate4Employees template = new ReportTemplate4Employees();
				template.Name = "Staff list";
				template.SelectedColumns = new string[] { "Last Name", "Email" };
				template.SetFlag(CustomReportFlagEnum.Default, true);
				// Insert returns the new template ID, and the Name is stored in the Template
				// column.
				template.ReportID = template.Insert(connection);
				Assert.True(template.ReportID > 0);
				Assert.Equal("Staff list", Db.Scalar(connection, "SELECT [Template] FROM dbo.ReportTemplate WHERE [TemplateID] = @id", "@id", template.ReportID));

				template.Name = "Staff by e-mail";
				template.SortColumns = new string[] { "Email" };
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					template.Update(transaction);
					transaction.Commit();
				}
				byte[] fields = (byte[])Db.Scalar(connection, "SELECT [Fields] FROM dbo.ReportTemplate WHERE [TemplateID] = @id", "@id", template.ReportID);
				// Fields holds the whole template serialized with BinaryFormatter. After Update it
				// carries the new name, sort columns and Default flag, and the Flags column is
				// expected to hold 1.
				ReportTemplate4 stored = (ReportTemplate4)new BinaryFormatter().Deserialize(new MemoryStream(fields));
				Assert.Equal("Staff by e-mail", stored.Name);
				Assert.Equal(new string[] { "Email" }, stored.SortColumns);
				Assert.True(stored.IsFlagSet(CustomReportFlagEnum.Default));
				Assert.True(stored.IsValid());
				Assert.Equal(1, Db.Scalar(connection, "SELECT [Flags] FROM dbo.ReportTemplate WHERE [TemplateID] = @id", "@id", template.ReportID));
			}
		}
	}
}
