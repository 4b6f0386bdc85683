-- The items users choose from for a field (UserFieldEnum: Division 1, EEO4Fn 2).
CREATE TABLE dbo.UserFieldItem (
	"ItemID" serial PRIMARY KEY,
	"FieldID" int NOT NULL,
	"Item" text NOT NULL
);

CREATE FUNCTION dbo.spUserFieldItemInsert(field_id int, item text, OUT item_id int) AS $$
	INSERT INTO dbo.UserFieldItem ("FieldID", "Item") VALUES (field_id, item) RETURNING "ItemID";
$$ LANGUAGE sql;

CREATE FUNCTION dbo.spUserFieldItemUpdate(item_id int, item text) RETURNS void AS $$
	UPDATE dbo.UserFieldItem SET "Item" = item WHERE "ItemID" = item_id;
$$ LANGUAGE sql;

-- People who had the deleted item get assign_orphans_to_item_id (NULL clears their field).
CREATE FUNCTION dbo.spUserFieldItemDelete(item_id int, assign_orphans_to_item_id int) RETURNS void AS $$
	UPDATE dbo.Person SET "DivisionID" = assign_orphans_to_item_id WHERE "DivisionID" = item_id;
	UPDATE dbo.Person SET "EEO4FnID" = assign_orphans_to_item_id WHERE "EEO4FnID" = item_id;
	DELETE FROM dbo.UserFieldItem WHERE "ItemID" = item_id;
$$ LANGUAGE sql;

CREATE FUNCTION dbo.spUserFieldItemSelect(item_id int) RETURNS TABLE("ItemID" int, "Item" text) AS $$
	SELECT "ItemID", "Item" FROM dbo.UserFieldItem u WHERE u."ItemID" = item_id;
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spUserFieldItemList(field_id int) RETURNS TABLE("ItemID" int, "Item" text) AS $$
	SELECT "ItemID", "Item" FROM dbo.UserFieldItem u WHERE u."FieldID" = field_id ORDER BY "Item";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spUserFieldItemGetItemFromItemID(item_id int, OUT item text) AS $$
	SELECT "Item" FROM dbo.UserFieldItem u WHERE u."ItemID" = item_id;
$$ LANGUAGE sql STABLE;
