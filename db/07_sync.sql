-- What the LDAP sync reads and writes: custom fields, batches of people, new employees and
-- their managers, and single fields of a person.
CREATE TABLE dbo.BatchPerson (
	"BatchID" int NOT NULL,
	"PersonID" int NOT NULL
);
CREATE SEQUENCE dbo.Batch;

CREATE FUNCTION dbo.spCustomFieldList() RETURNS TABLE("FieldID" int, "Field" text) AS $$
	SELECT "FieldID", "Field" FROM dbo.CustomField ORDER BY "FieldID";
$$ LANGUAGE sql STABLE;

-- A person of the batch without a value gets '' unless only_with_values.
CREATE FUNCTION dbo.spPersonCustomFieldListForBatch(batch_id int, field_id int, only_with_values boolean)
RETURNS TABLE("PersonID" int, "Field" text, "Value" text) AS $$
	SELECT b."PersonID", f."Field", COALESCE(v."Value", '')
	FROM dbo.BatchPerson b JOIN dbo.CustomField f ON f."FieldID" = field_id
	LEFT JOIN dbo.PersonCustomField v ON v."PersonID" = b."PersonID" AND v."FieldID" = field_id
	WHERE b."BatchID" = batch_id AND (NOT only_with_values OR v."Value" IS NOT NULL)
	ORDER BY b."PersonID";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spPersonCustomFieldUpdate(person_id int, field_id int, "value" text, OUT previous text) AS $$
	WITH old AS (SELECT "Value" FROM dbo.PersonCustomField WHERE "PersonID" = person_id AND "FieldID" = field_id),
	saved AS (
		INSERT INTO dbo.PersonCustomField ("PersonID", "FieldID", "Value") VALUES (person_id, field_id, COALESCE("value", ''))
		ON CONFLICT ("PersonID", "FieldID") DO UPDATE SET "Value" = EXCLUDED."Value")
	SELECT "Value" FROM old;
$$ LANGUAGE sql;

-- Writes one column of the person (a column of dbo.vwEmployeeAll) and answers its old value.
CREATE FUNCTION dbo.spPersonUpdateField(person_id int, field text, "value" text, OUT previous text) AS $$
BEGIN
	IF field NOT IN ('First Name', 'Last Name', 'Employee Number', 'Login', 'Email', 'Title') THEN
		RAISE EXCEPTION 'The field % cannot be written', field;
	END IF;
	EXECUTE format('SELECT %I FROM dbo.Person WHERE "PersonID" = $1', field) INTO previous USING person_id;
	EXECUTE format('UPDATE dbo.Person SET %I = $1 WHERE "PersonID" = $2', field) USING "value", person_id;
END;
$$ LANGUAGE plpgsql;

-- active NULL gathers everyone.
CREATE FUNCTION dbo.spBatchPrepare(active boolean, OUT batch_id int) AS $$
BEGIN
	batch_id := nextval('dbo.Batch');
	INSERT INTO dbo.BatchPerson SELECT batch_id, "PersonID" FROM dbo.Person
	WHERE active IS NULL OR ("Active Employee" = 1) = active;
END;
$$ LANGUAGE plpgsql;

CREATE FUNCTION dbo.spBatchList(batch_id int) RETURNS TABLE("PersonID" int, "Name" text) AS $$
	SELECT p."PersonID", p."Last Name" || ', ' || p."First Name"
	FROM dbo.BatchPerson b JOIN dbo.Person p ON p."PersonID" = b."PersonID"
	WHERE b."BatchID" = batch_id ORDER BY p."PersonID";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spBatchDelete(batch_id int) RETURNS void AS $$
	DELETE FROM dbo.BatchPerson b WHERE b."BatchID" = batch_id;
$$ LANGUAGE sql;

CREATE FUNCTION dbo.spEmployeeInsert(prefix text, first_name text, middle_name text, last_name text, suffix text, nickname text, OUT person_id int) AS $$
	INSERT INTO dbo.Person ("Prefix", "First Name", "Middle Name", "Last Name", "Suffix", "Nickname")
	VALUES (prefix, first_name, middle_name, last_name, suffix, nickname) RETURNING "PersonID";
$$ LANGUAGE sql;

CREATE FUNCTION dbo.spEmployeeUpdateManager(employee_id int, manager_id int) RETURNS void AS $$
	UPDATE dbo.Person SET "ManagerID" = manager_id WHERE "PersonID" = employee_id;
$$ LANGUAGE sql;
