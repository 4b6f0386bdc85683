-- People: every employee, active or not. DivisionID and EEO4FnID hold user field items.
CREATE TABLE dbo.Person (
	"PersonID" serial PRIMARY KEY,
	"First Name" text NOT NULL DEFAULT '',
	"Last Name" text NOT NULL DEFAULT '',
	"Active Employee" int NOT NULL DEFAULT 1,
	"DivisionID" int,
	"EEO4FnID" int
);

-- Custom fields and each person's value of them; the report lists them as secondary fields of
-- type 1 (custom), which every user may read, write, create and delete (15).
CREATE TABLE dbo.CustomField (
	"FieldID" serial PRIMARY KEY,
	"Field" text NOT NULL UNIQUE
);

CREATE TABLE dbo.PersonCustomField (
	"PersonID" int NOT NULL REFERENCES dbo.Person,
	"FieldID" int NOT NULL REFERENCES dbo.CustomField,
	"Value" text NOT NULL,
	PRIMARY KEY ("PersonID", "FieldID")
);

CREATE FUNCTION dbo.spPersonListSecondaryFields() RETURNS TABLE("Column Name" text, "TypeID" int, "FieldID" int) AS $$
	SELECT "Field", 1, "FieldID" FROM dbo.CustomField ORDER BY "FieldID";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spPersonListSecondaryText() RETURNS TABLE("TypeID" int, "FieldID" int, "Permission" int, "Value" text) AS $$
	SELECT 1, "FieldID", 15, "Value" FROM dbo.PersonCustomField ORDER BY "PersonID", "FieldID";
$$ LANGUAGE sql STABLE;
