-- Pay and accrual periods: PeriodEnum bits, a period's length in working seconds, and its
-- full-time equivalents (FTEM 1 except hourly and daily; FTEB 1 only for those two).
CREATE TABLE dbo.Period (
	"PeriodID" int PRIMARY KEY,
	"Period" text NOT NULL,
	"Seconds" int NOT NULL,
	"FTEM" int NOT NULL,
	"FTEB" int NOT NULL
);
INSERT INTO dbo.Period VALUES
	(1, 'Hourly', 3600, 0, 1),
	(2, 'Daily', 28800, 0, 1),
	(4, 'Weekly', 144000, 1, 0),
	(8, 'Biweekly', 288000, 1, 0),
	(16, 'Semimonthly', 312000, 1, 0),
	(32, 'Monthly', 624000, 1, 0),
	(64, 'Bimonthly', 1248000, 1, 0),
	(128, 'Quarterly', 1872000, 1, 0),
	(256, 'Semiannually', 3744000, 1, 0),
	(512, 'Annually', 7488000, 1, 0),
	(1024, 'Biannually', 14976000, 1, 0);

CREATE FUNCTION dbo.spPeriodList()
RETURNS TABLE("PeriodID" int, "Seconds" int, "Period" text, "FTEM" int, "FTEB" int) AS $$
	SELECT "PeriodID", "Seconds", "Period", "FTEM", "FTEB" FROM dbo.Period ORDER BY "PeriodID";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spPeriodListAsListItems()
RETURNS TABLE("PeriodID" int, "Period" text) AS $$
	SELECT "PeriodID", "Period" FROM dbo.Period ORDER BY "PeriodID";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spPeriodSelect(period_id int)
RETURNS TABLE("PeriodID" int, "Seconds" int, "Period" text, "FTEM" int, "FTEB" int) AS $$
	SELECT "PeriodID", "Seconds", "Period", "FTEM", "FTEB" FROM dbo.Period p WHERE p."PeriodID" = period_id;
$$ LANGUAGE sql STABLE;
