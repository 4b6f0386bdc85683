-- People: every employee, active or not. DivisionID and EEO4FnID hold user field items; Login
-- is the Windows login, DOMAIN\name.
CREATE TABLE dbo.Person (
	"PersonID" serial PRIMARY KEY,
	"Prefix" text NOT NULL DEFAULT '',
	"First Name" text NOT NULL DEFAULT '',
	"Middle Name" text NOT NULL DEFAULT '',
	"Last Name" text NOT NULL DEFAULT '',
	"Suffix" text NOT NULL DEFAULT '',
	"Nickname" text NOT NULL DEFAULT '',
	"Active Employee" int NOT NULL DEFAULT 1,
	"Employee Number" text,
	"Login" text,
	"Email" text UNIQUE,
	"Title" text,
	"ManagerID" int REFERENCES dbo.Person,
	"DivisionID" int,
	"EEO4FnID" int
);

-- Every employee with the columns reports and the LDAP sync read; each is the Person column of
-- the same name, so a sync writes it back there. The sync names PersonID without brackets, which
-- PostgreSQL folds to lower case.
CREATE VIEW dbo.vwEmployeeAll AS
	SELECT "PersonID" AS personid, "First Name", "Last Name", "Active Employee", "Employee Number", "Login", "Email", "Title"
	FROM dbo.Person;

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
