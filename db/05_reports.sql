-- The columns of the employee report, and saved report templates.
CREATE TABLE dbo.ReportColumn (
	"colID" int PRIMARY KEY,
	"Name" text NOT NULL,
	"Caption" text NOT NULL,
	"Example" text NOT NULL,
	"Group" text NOT NULL,
	"Flags" int NOT NULL DEFAULT 0
);
INSERT INTO dbo.ReportColumn VALUES
	(1, 'Last Name', 'Last name', 'Smith', 'Name', 0),
	(2, 'First Name', 'First name', 'Ann', 'Name', 0),
	(3, 'Employee Number', 'Employee number', '000123', 'Work', 0),
	(4, 'Active Employee', 'Active', '1', 'Work', 0),
	(5, 'Email', 'E-mail', 'ann.smith@example.com', 'Contact', 0),
	(6, 'Title', 'Job title', 'Clerk', 'Work', 0);

CREATE FUNCTION dbo.spReportColumnListEmployee()
RETURNS TABLE("colID" int, "Name" text, "Caption" text, "Example" text, "Group" text, "Flags" int) AS $$
	SELECT "colID", "Name", "Caption", "Example", "Group", "Flags" FROM dbo.ReportColumn ORDER BY "colID";
$$ LANGUAGE sql STABLE;

-- "Fields" holds the whole template, binary-serialized.
CREATE TABLE dbo.ReportTemplate (
	"TemplateID" serial PRIMARY KEY,
	"Template" varchar(50) NOT NULL,
	"Flags" int NOT NULL,
	"BasisID" int NOT NULL,
	"ParentMenuID" int NOT NULL,
	"Tag" int NOT NULL,
	"Fields" bytea NOT NULL
);

CREATE FUNCTION dbo.spReportTemplate3Insert(template text, flags int, basis_id int, parent_menu_id int, tag int, fields_stream bytea, OUT template_id int) AS $$
	INSERT INTO dbo.ReportTemplate ("Template", "Flags", "BasisID", "ParentMenuID", "Tag", "Fields")
	VALUES (template, flags, basis_id, parent_menu_id, tag, fields_stream) RETURNING "TemplateID";
$$ LANGUAGE sql;

CREATE FUNCTION dbo.spReportTemplate3Update(template text, flags int, basis_id int, parent_menu_id int, tag int, fields_stream bytea, template_id int) RETURNS void AS $$
	UPDATE dbo.ReportTemplate SET "Template" = template, "Flags" = flags, "BasisID" = basis_id, "ParentMenuID" = parent_menu_id,
		"Tag" = tag, "Fields" = fields_stream
	WHERE "TemplateID" = template_id;
$$ LANGUAGE sql;
