-- The HR database, in its plainest working form for PostgreSQL. Every stored procedure the code
-- calls is a function of the same name whose parameters are the T-SQL names without "@"; OUTPUT
-- parameters are OUT parameters; result columns carry the names the code reads.
DROP SCHEMA IF EXISTS dbo CASCADE;
CREATE SCHEMA dbo;

-- The company: the schema version it reports (the newest the code tests for), and its payroll:
-- a PeriodEnum value (Weekly 4, Biweekly 8, Semimonthly 16, Monthly 32) and the first day of
-- one payroll range.
CREATE TABLE dbo.Company (
	"Version" int NOT NULL,
	"PayrollPeriodID" int NOT NULL,
	"PayrollBasis" timestamp NOT NULL
);
INSERT INTO dbo.Company VALUES (235, 8, '2024-01-01');

CREATE FUNCTION dbo.spCompanyGetServerVersion(OUT version int) AS $$
	SELECT "Version" FROM dbo.Company;
$$ LANGUAGE sql;

-- The start of payroll range number n, counted from the basis (range 0); semimonthly ranges are
-- the halves of a month from the 1st and the 16th, h counting them from the start of the
-- basis's month.
CREATE FUNCTION dbo.PayrollStart(n int) RETURNS timestamp AS $$
	SELECT CASE "PayrollPeriodID"
		WHEN 4 THEN "PayrollBasis" + n * interval '7 days'
		WHEN 8 THEN "PayrollBasis" + n * interval '14 days'
		WHEN 16 THEN date_trunc('month', "PayrollBasis") + floor(h / 2.0) * interval '1 month' + (h - 2 * floor(h / 2.0)) * interval '15 days'
		WHEN 32 THEN "PayrollBasis" + n * interval '1 month'
	END FROM dbo.Company, LATERAL (SELECT n + CASE WHEN extract(day FROM "PayrollBasis") > 15 THEN 1 ELSE 0 END AS h) AS half;
$$ LANGUAGE sql STABLE;

-- The number of the payroll range holding a date.
CREATE FUNCTION dbo.PayrollNumber(d timestamp) RETURNS int AS $$
DECLARE
	n int;
	period int;
	basis timestamp;
BEGIN
	SELECT "PayrollPeriodID", "PayrollBasis" INTO period, basis FROM dbo.Company;
	IF period NOT IN (4, 8, 16, 32) THEN
		RAISE EXCEPTION 'Payroll period % is not a payroll frequency', period;
	END IF;
	n := CASE period
		WHEN 4 THEN floor(extract(epoch FROM d - basis) / 604800)
		WHEN 8 THEN floor(extract(epoch FROM d - basis) / 1209600)
		WHEN 16 THEN 2 * ((extract(year FROM d) - extract(year FROM basis)) * 12 + extract(month FROM d) - extract(month FROM basis))
		ELSE (extract(year FROM d) - extract(year FROM basis)) * 12 + extract(month FROM d) - extract(month FROM basis)
	END;
	-- Month arithmetic can land one range late or early; step to the range that holds d.
	WHILE dbo.PayrollStart(n) > d LOOP
		n := n - 1;
	END LOOP;
	WHILE dbo.PayrollStart(n + 1) <= d LOOP
		n := n + 1;
	END LOOP;
	RETURN n;
END;
$$ LANGUAGE plpgsql STABLE;

-- "before" ranges before the one holding date, then "after" ranges from that one on.
CREATE FUNCTION dbo.spCompanySelectPayrollRanges("date" timestamp, before int, after int)
RETURNS TABLE("Start" timestamp) AS $$
	SELECT dbo.PayrollStart(n)
	FROM generate_series(dbo.PayrollNumber("date") - before, dbo.PayrollNumber("date") + after - 1) AS n
	ORDER BY n;
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spPeriodGetPayrollPeriodNumber(start_date timestamp, OUT payroll_period int, OUT basis timestamp) AS $$
	SELECT dbo.PayrollNumber(start_date), "PayrollBasis" FROM dbo.Company;
$$ LANGUAGE sql STABLE;
