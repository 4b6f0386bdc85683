-- People: every employee, active or not. DivisionID and EEO4FnID hold user field items.
CREATE TABLE dbo.Person (
	"PersonID" serial PRIMARY KEY,
	"First Name" text NOT NULL DEFAULT '',
	"Last Name" text NOT NULL DEFAULT '',
	"Active Employee" int NOT NULL DEFAULT 1,
	"DivisionID" int,
	"EEO4FnID" int
);
