/*
 * Static data access for the items of user-defined fields, where each method wraps one stored
 * procedure. Insert, Update and Delete each come in two forms, one taking a connection and one a
 * transaction. Every public method first calls Company.GetServerVersion. When the version is below
 * 148, the method skips the database and returns 0, an empty ListItem or array, an empty string,
 * or nothing. Both Delete overloads build a command and hand it to MyDelete, which binds the
 * parameters and executes it.
 */
using System.Collections.Generic;
using System.Data.SqlClient ;
using ApexBaseClasses ;
using ApexBaseClasses.Collections ;
using Microsoft.Win32 ;
using ApexBaseClasses.Collections.Property;
using Apex32BitBOs;
using System.Data.Common ;
using System.Windows.Forms ;
using System.Data;

namespace WellaRia
{
	public class UserFieldItems
	{
		public static int Insert(System.Data.SqlClient.SqlConnection connection, UserFieldEnum field, string item)
		{
			if (Company.GetServerVersion(connection) < 148)
				return 0;
			return ApexBaseClasses.Data.ExecuteCommandReturnInt(connection,"spUserFieldItemInsert", "@field_id", (int) field, "@item", item, "@item_id");
		}
		/// <summary>
		/// Same as the connection overload, but the call goes through the caller's transaction.
		/// </summary>
		public static int Insert(System.Data.SqlClient.SqlTransaction transaction, UserFieldEnum field, string item)
		{
			if (Company.GetServerVersion(transaction) < 148)
				return 0;
			return ApexBaseClasses.Data.ExecuteCommandReturnInt(transaction,"spUserFieldItemInsert", "@field_id", (int) field, "@item", item, "@item_id");
		}
		/// <summary>
		/// Changes the text of the item with this ID. Below version 148 it returns without touching
		/// the database.
		/// </summary>
		public static void Update(System.Data.SqlClient.SqlConnection connection, int itemID, string UserFieldItem)
		{
			if (Company.GetServerVersion(connection) < 148)
				return;
			ApexBaseClasses.Data.ExecuteCommand(connection,"spUserFieldItemUpdate", "@item_id", itemID, "@item", UserFieldItem);
		}
		public static void Update(System.Data.SqlClient.SqlTransaction transaction, int itemID, string UserFieldItem)
		{
			if (Company.GetServerVersion(transaction) < 148)
				return;
			ApexBaseClasses.Data.ExecuteCommand(transaction,"spUserFieldItemUpdate", "@item_id", itemID, "@item", UserFieldItem);
		}
		public static void Delete(System.Data.SqlClient.SqlConnection openConnection, int itemID, NullableInt assignOrphansToitemID)
		{
			if (Company.GetServerVersion(openConnection) < 148)
				return;
			MyDelete(ApexBaseClasses.Data.CreateSqlCommand("spUserFieldItemDelete", openConnection), itemID, assignOrphansToitemID);
		}
		public static void Delete(System.Data.SqlClient.SqlTransaction transaction, int itemID, NullableInt assignOrphansToitemID)
		{
			if (Company.GetServerVersion(transaction) < 148)
				return;
			MyDelete(ApexBaseClasses.Data.CreateSqlCommand("spUserFieldItemDelete", transaction), itemID, assignOrphansToitemID);
		}
		/// <summary>
		/// The caller must already have bound the command to a connection or transaction. This
		/// method adds only the two Int parameters, executes the command and discards the
		/// affected-row count.
		/// </summary>
		private static void MyDelete(SqlCommand command, int itemID, NullableInt assignOrphansToitemID)
		{
			SqlParameterCollection parameters = command.Parameters;
			parameters.Add("@item_id", System.Data.SqlDbType.Int).Value = itemID;
			parameters.Add("@assign_orphans_to_item_id", System.Data.SqlDbType.Int).Value = assignOrphansToitemID.Value;
			command.ExecuteNonQuery();
		}
		/// <summary>
		/// Below version 148 this returns a placeholder ListItem with empty text and 0. Otherwise
		/// it loads one item through spUserFieldItemSelect, passing the names Item and itemID.
		/// </summary>
		public static ApexBaseClasses.ListItem Select(System.Data.SqlClient.SqlConnection connection, int itemID)
		{
			if (Company.GetServerVersion(connection) < 148)
				return new ApexBaseClasses.ListItem("", 0); 
			return ApexBaseClasses.ListItems.Select(connection, "Item", "itemID", "spUserFieldItemSelect", "@item_id", itemID);
		}

		/// <summary>
		/// The command is built here so that the field ID can be added as an Int parameter. The
		/// ListItems.List result is then cast to IListItem[]. Unlike the other procedures in this
		/// class, this one uses the schema-qualified dbo. name.
		/// </summary>
		public static IListItem[] List(SqlConnection connection, UserFieldEnum fieldID)
		{
			// Returns an empty array rather than null, so callers can enumerate the result without
			// a null check.
			if (Company.GetServerVersion(connection) < 148)
				return new ApexBaseClasses.ListItem[0];
			SqlCommand command = ApexBaseClasses.Data.CreateSqlCommand("dbo.spUserFieldItemList", connection);
			SqlParameterCollection parameters = command.Parameters;
			parameters.Add("@field_id", System.Data.SqlDbType.Int).Value = (int) fieldID;
			return (IListItem[]) ApexBaseClasses.ListItems.List(command, "Item", "ItemID");
		}
		public static string GetUserFieldItemFromitemID(System.Data.SqlClient.SqlConnection openConnection, int itemID)
		{
			if (Company.GetServerVersion(openConnection) < 148)
				return "";
			return ApexBaseClasses.Data.ExecuteCommandReturnString(openConnection, "spUserFieldItemGetItemFromItemID", "@item_id", itemID, "@item");
		}
	}
}
