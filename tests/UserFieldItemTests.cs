/*
 * Tests UserFieldItems, the static data access for the items of a user field such as Division:
 * insert, update, select, list, lookup by ID and delete. Each call works over either a connection
 * or a caller's transaction. Delete takes a replacement ID that is written into people who used
 * the deleted item; NullableInt.Null clears their reference instead. The last test runs every call
 * inside Db.WithVersion with 147, where the calls return 0, a zero key, empty results and make no
 * changes.
 */
using System.Data.SqlClient;
using ApexBaseClasses;
using WellaRia;
using Xunit;

namespace Tests
{
	public class UserFieldItemTests
	{
		[Fact]
		public void ItemsAreInsertedUpdatedListedAndDeleted()
		{
			using (SqlConnection connection = Db.Open())
			{
				int north = UserFieldItems.Insert(connection, UserFieldEnum.Division, "North");
				// Inserted misspelled so that Update can be checked.
				int south = UserFieldItems.Insert(connection, UserFieldEnum.Division, "Sooth");
				UserFieldItems.Update(connection, south, "South");
				Assert.Equal("South", UserFieldItems.GetUserFieldItemFromitemID(connection, south));
				ListItem item = UserFieldItems.Select(connection, north);
				Assert.Equal("North", item.Text);
				Assert.Equal(north, item.Key);
				IListItem[] list = UserFieldItems.List(connection, UserFieldEnum.Division);
				Assert.Contains(list, i => i.Key == south && i.Text == "South");
				// List filters by field, so the Division item is not among the EEO4Fn items.
				Assert.DoesNotContain(UserFieldItems.List(connection, UserFieldEnum.EEO4Fn), i => i.Key == south);

				// Db.Scalar takes parameter name/value pairs after the SQL. The person points at
				// the south item so that Delete's reassignment can be checked.
				int person = (int)Db.Scalar(connection, "INSERT INTO dbo.Person ([Last Name], [DivisionID]) VALUES ('Orphan', @division) RETURNING [PersonID]", "@division", south);
				// NullableInt starts as Null and becomes a value once ID is set.
				NullableInt target = NullableInt.Null;
				target.ID = north;
				UserFieldItems.Delete(connection, south, target);
				// After Delete, both Select and the lookup by ID return null.
				Assert.Null(UserFieldItems.Select(connection, south));
				Assert.Null(UserFieldItems.GetUserFieldItemFromitemID(connection, south));
				Assert.Equal(north, Db.Scalar(connection, "SELECT [DivisionID] FROM dbo.Person WHERE [PersonID] = @id", "@id", person));
				// Deleting with NullableInt.Null sets the person's DivisionID to NULL.
				UserFieldItems.Delete(connection, north, NullableInt.Null);
				Assert.Equal(System.DBNull.Value, Db.Scalar(connection, "SELECT [DivisionID] FROM dbo.Person WHERE [PersonID] = @id", "@id", person));
			}
		}

		[Fact]
		public void ItemsFollowTheCallersTransaction()
		{
			using (SqlConnection connection = Db.Open())
			{
				int kept, dropped;
				// The transaction overloads enlist in the caller's transaction, so Rollback undoes
				// both the insert and its update.
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					dropped = UserFieldItems.Insert(transaction, UserFieldEnum.EEO4Fn, "Dropped");
					UserFieldItems.Update(transaction, dropped, "Dropped too");
					transaction.Rollback();
				}
				Assert.Null(UserFieldItems.Select(connection, dropped));
				using (SqlTransaction transaction = connection.BeginTransaction())
				{
					kept = UserFieldItems.Insert(transaction, UserFieldEnum.EEO4Fn, "Kept");
					// Deleting an ID whose insert was rolled back does not throw and does not stop
					// the commit.
					UserFieldItems.Delete(transaction, dropped, NullableInt.Null);
					transaction.Commit();
				}
				Assert.Equal("Kept", UserFieldItems.Select(connection, kept).Text);
			}
		}

		[Fact]
		public void OlderDatabasesHaveNoItems()
		{
			using (SqlConnection connection = Db.Open())
			{
				int existing = UserFieldItems.Insert(connection, UserFieldEnum.Division, "Existing");
				// Insert returns 0, Select gives Key 0, List is empty, and the lookup returns the
				// empty string. The check after the block shows that Update and Delete left the
				// item unchanged.
				Db.WithVersion(connection, 147, () =>
				{
					Assert.Equal(0, UserFieldItems.Insert(connection, UserFieldEnum.Division, "Ignored"));
					Assert.Equal(0, UserFieldItems.Select(connection, existing).Key);
					Assert.Empty(UserFieldItems.List(connection, UserFieldEnum.Division));
					Assert.Equal("", UserFieldItems.GetUserFieldItemFromitemID(connection, existing));
					UserFieldItems.Update(connection, existing, "Changed");
					UserFieldItems.Delete(connection, existing, NullableInt.Null);
				});
				Assert.Equal("Existing", UserFieldItems.GetUserFieldItemFromitemID(connection, existing));
			}
		}
	}
}
