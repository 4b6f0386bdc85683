-- Leave: how often rates accrue, leave plans and their rates, leave types, and each employee's
-- leave ledger with its running balance.
CREATE TABLE dbo.LeaveRatePeriodGroup (
	"GroupID" int PRIMARY KEY,
	"Group" text NOT NULL,
	"Payroll" boolean NOT NULL
);
INSERT INTO dbo.LeaveRatePeriodGroup VALUES (1, 'Calendar', false), (2, 'Payroll', true);

CREATE TABLE dbo.LeaveRatePeriod (
	"PeriodID" int PRIMARY KEY,
	"GroupID" int NOT NULL REFERENCES dbo.LeaveRatePeriodGroup,
	"Period" text NOT NULL,
	"Example" text NOT NULL
);
INSERT INTO dbo.LeaveRatePeriod VALUES
	(1, 1, 'Per month', 'Accrues on the first of each month'),
	(2, 1, 'Per year', 'Accrues on each anniversary'),
	(3, 2, 'Per pay period', 'Accrues at the end of each payroll'),
	(4, 2, 'Per hour worked', 'Accrues with each hour on a timecard');

-- payroll NULL lists both kinds.
CREATE FUNCTION dbo.spLeaveRatePeriodGroupList(payroll boolean) RETURNS TABLE("GroupID" int, "Group" text) AS $$
	SELECT g."GroupID", g."Group" FROM dbo.LeaveRatePeriodGroup g
	WHERE payroll IS NULL OR g."Payroll" = payroll ORDER BY g."GroupID";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spLeaveRatePeriodList(group_id int, payroll boolean)
RETURNS TABLE("PeriodID" int, "GroupID" int, "Period" text, "Example" text) AS $$
	SELECT p."PeriodID", p."GroupID", p."Period", p."Example"
	FROM dbo.LeaveRatePeriod p JOIN dbo.LeaveRatePeriodGroup g ON g."GroupID" = p."GroupID"
	WHERE p."GroupID" = group_id AND (payroll IS NULL OR g."Payroll" = payroll) ORDER BY p."PeriodID";
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spLeaveRatePeriodGetGroupID(period_id int, OUT group_id int) AS $$
	SELECT "GroupID" FROM dbo.LeaveRatePeriod WHERE "PeriodID" = period_id;
$$ LANGUAGE sql STABLE;

-- A plan's "View" is a SeniorityViewEnum: Months 0, Years 1.
CREATE TABLE dbo.LeavePlan (
	"PlanID" int PRIMARY KEY,
	"Plan" text NOT NULL,
	"View" int NOT NULL
);
INSERT INTO dbo.LeavePlan VALUES (1, 'Standard', 1), (2, 'Union', 0), (3, 'Empty', 1);

CREATE TABLE dbo.LeaveRate (
	"RateID" serial PRIMARY KEY,
	"PlanID" int NOT NULL REFERENCES dbo.LeavePlan,
	"TypeID" int NOT NULL,
	"Start Month" int NOT NULL,
	"Stop Month" int NOT NULL,
	"Seconds" int NOT NULL,
	"PeriodID" int NOT NULL REFERENCES dbo.LeaveRatePeriod,
	"Flags" int NOT NULL DEFAULT 0,
	"Ineligible Months" int NOT NULL DEFAULT 0,
	"LimitPeriodID" int NOT NULL DEFAULT 0,
	"Limit Month" int NOT NULL DEFAULT 0,
	"Limit Day" int NOT NULL DEFAULT 0,
	"Limit Max Seconds" int NOT NULL DEFAULT 2147483647
);

-- Older servers' callers leave out what their version doesn't know, and the defaults stand.
CREATE FUNCTION dbo.spLeaveRateInsert(plan_id int, type_id int, start_month int, stop_month int, seconds int, period_id int,
	flags int DEFAULT 0, ineligible_months int DEFAULT 0, limit_period_id int DEFAULT 0, limit_month int DEFAULT 0,
	limit_day int DEFAULT 0, limit_max_seconds int DEFAULT 2147483647, OUT rate_id int) AS $$
	INSERT INTO dbo.LeaveRate ("PlanID", "TypeID", "Start Month", "Stop Month", "Seconds", "PeriodID", "Flags", "Ineligible Months",
		"LimitPeriodID", "Limit Month", "Limit Day", "Limit Max Seconds")
	VALUES (plan_id, type_id, start_month, stop_month, seconds, period_id, flags, ineligible_months, limit_period_id, limit_month, limit_day, limit_max_seconds)
	RETURNING "RateID";
$$ LANGUAGE sql;

CREATE FUNCTION dbo.spLeaveRateList(plan_id int, type_id int)
RETURNS TABLE("Start Month" int, "Stop Month" int, "Seconds" int, "PeriodID" int, "TypeID" int, "Flags" int, "Ineligible Months" int,
	"LimitPeriodID" int, "Limit Month" int, "Limit Day" int, "Limit Max Seconds" int) AS $$
	SELECT r."Start Month", r."Stop Month", r."Seconds", r."PeriodID", r."TypeID", r."Flags", r."Ineligible Months",
		r."LimitPeriodID", r."Limit Month", r."Limit Day", r."Limit Max Seconds"
	FROM dbo.LeaveRate r WHERE r."PlanID" = plan_id AND r."TypeID" = type_id ORDER BY r."Start Month";
$$ LANGUAGE sql STABLE;

-- type_id NULL counts every type's rates.
CREATE FUNCTION dbo.spLeaveRateCount(type_id int, OUT count int) AS $$
	SELECT count(*)::int FROM dbo.LeaveRate r WHERE type_id IS NULL OR r."TypeID" = type_id;
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spLeaveRateClear(plan_id int, type_id int) RETURNS void AS $$
	DELETE FROM dbo.LeaveRate r WHERE r."PlanID" = plan_id AND r."TypeID" = type_id;
$$ LANGUAGE sql;

CREATE FUNCTION dbo.spLeaveRateGetMaxStartMonth(plan_id int, OUT month int) AS $$
	SELECT COALESCE(max("Start Month"), 0) FROM dbo.LeaveRate r WHERE r."PlanID" = plan_id;
$$ LANGUAGE sql STABLE;

-- Months are needed once a rate starts or stops inside a year of seniority.
CREATE FUNCTION dbo.spLeaveRateRequiresMonthView(plan_id int, OUT requires boolean) AS $$
	SELECT EXISTS (SELECT 1 FROM dbo.LeaveRate r WHERE r."PlanID" = plan_id AND (r."Start Month" % 12 <> 0 OR r."Stop Month" % 12 <> 0));
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spLeaveRateGetView(plan_id int, OUT view int) AS $$
	SELECT "View" FROM dbo.LeavePlan p WHERE p."PlanID" = plan_id;
$$ LANGUAGE sql STABLE;

-- The accrual period of the type's first rate in the plan.
CREATE FUNCTION dbo.spLeaveRateGetPeriod(plan_id int, type_id int, OUT period text) AS $$
	SELECT p."Period" FROM dbo.LeaveRate r JOIN dbo.LeaveRatePeriod p ON p."PeriodID" = r."PeriodID"
	WHERE r."PlanID" = plan_id AND r."TypeID" = type_id ORDER BY r."Start Month" LIMIT 1;
$$ LANGUAGE sql STABLE;

-- The target plan's rates are replaced by copies of the source's.
CREATE FUNCTION dbo.spLeaveRateCopy(source_plan_id int, target_plan_id int) RETURNS void AS $$
	DELETE FROM dbo.LeaveRate WHERE "PlanID" = target_plan_id;
	INSERT INTO dbo.LeaveRate ("PlanID", "TypeID", "Start Month", "Stop Month", "Seconds", "PeriodID", "Flags", "Ineligible Months",
		"LimitPeriodID", "Limit Month", "Limit Day", "Limit Max Seconds")
	SELECT target_plan_id, "TypeID", "Start Month", "Stop Month", "Seconds", "PeriodID", "Flags", "Ineligible Months",
		"LimitPeriodID", "Limit Month", "Limit Day", "Limit Max Seconds"
	FROM dbo.LeaveRate WHERE "PlanID" = source_plan_id;
$$ LANGUAGE sql;

-- Flags are LeaveTypeFlagEnum bits (Paid 1, OTEligible 2, Bank 4, HolidayConcurrent 8,
-- SuspendAccrual 16, CompEligible 32, Advanced 64); FlagsRO are LeaveTypeROEnum bits (Comp 1).
CREATE TABLE dbo.LeaveType (
	"TypeID" serial PRIMARY KEY,
	"Type" text NOT NULL,
	"Abbreviation" varchar(4) NOT NULL,
	"Flags" int NOT NULL DEFAULT 0,
	"FlagsRO" int NOT NULL DEFAULT 0,
	"Carryover Multiplier" numeric(9,8) NOT NULL DEFAULT 1,
	"Carryover Offset Days" int NOT NULL DEFAULT 0,
	"Carryover Limit Seconds" int NOT NULL DEFAULT 2147483647,
	"CarryoverTargetLeaveTypeID" int REFERENCES dbo.LeaveType
);

-- type_id NULL numbers the type past every ID in use; flags_ro NULL leaves the read-only flags clear.
CREATE FUNCTION dbo.spLeaveTypeInsert("type" text, abbreviation text, flags int, type_id int, flags_ro int, OUT new_type_id int) AS $$
BEGIN
	IF type_id IS NULL THEN
		INSERT INTO dbo.LeaveType ("Type", "Abbreviation", "Flags", "FlagsRO") VALUES ("type", abbreviation, flags, COALESCE(flags_ro, 0))
		RETURNING "TypeID" INTO new_type_id;
	ELSE
		INSERT INTO dbo.LeaveType ("TypeID", "Type", "Abbreviation", "Flags", "FlagsRO") VALUES (type_id, "type", abbreviation, flags, COALESCE(flags_ro, 0))
		RETURNING "TypeID" INTO new_type_id;
		PERFORM setval(pg_get_serial_sequence('dbo.LeaveType', 'TypeID'), (SELECT max("TypeID") FROM dbo.LeaveType));
	END IF;
END;
$$ LANGUAGE plpgsql;

-- A flag not sent (by an older server's caller) keeps its bit; the carryover settings come
-- together, the target NULL when there is none.
CREATE FUNCTION dbo.spLeaveTypeUpdate(type_id int, abbreviation text, "type" text, paid int, ot_eligible int,
	bank int DEFAULT NULL, holiday_concurrent boolean DEFAULT NULL, suspend_accrual boolean DEFAULT NULL, comp_eligible boolean DEFAULT NULL,
	carryover_limit_seconds int DEFAULT NULL, carryover_offset_days int DEFAULT NULL, carryover_target_leave_type_id int DEFAULT NULL,
	carryover_multiplier numeric DEFAULT NULL) RETURNS void AS $$
DECLARE
	bits int := 0;
	sent int := 3;
BEGIN
	bits := CASE WHEN paid <> 0 THEN 1 ELSE 0 END | CASE WHEN ot_eligible <> 0 THEN 2 ELSE 0 END;
	IF bank IS NOT NULL THEN sent := sent | 4; bits := bits | CASE WHEN bank <> 0 THEN 4 ELSE 0 END; END IF;
	IF holiday_concurrent IS NOT NULL THEN sent := sent | 8; bits := bits | CASE WHEN holiday_concurrent THEN 8 ELSE 0 END; END IF;
	IF suspend_accrual IS NOT NULL THEN sent := sent | 16; bits := bits | CASE WHEN suspend_accrual THEN 16 ELSE 0 END; END IF;
	IF comp_eligible IS NOT NULL THEN sent := sent | 32; bits := bits | CASE WHEN comp_eligible THEN 32 ELSE 0 END; END IF;
	UPDATE dbo.LeaveType t SET "Type" = "type", "Abbreviation" = abbreviation, "Flags" = (t."Flags" & ~sent) | bits
	WHERE t."TypeID" = type_id;
	IF carryover_multiplier IS NOT NULL THEN
		UPDATE dbo.LeaveType t SET "Carryover Multiplier" = carryover_multiplier, "Carryover Offset Days" = carryover_offset_days,
			"Carryover Limit Seconds" = carryover_limit_seconds, "CarryoverTargetLeaveTypeID" = carryover_target_leave_type_id
		WHERE t."TypeID" = type_id;
	END IF;
END;
$$ LANGUAGE plpgsql;

CREATE FUNCTION dbo.spLeaveTypeList()
RETURNS TABLE("TypeID" int, "Type" text, "Abbreviation" text, "Flags" int, "FlagsRO" int, "Carryover Multiplier" numeric(9,8),
	"Carryover Offset Days" int, "Carryover Limit Seconds" int, "CarryoverTargetLeaveTypeID" int) AS $$
	SELECT t."TypeID", t."Type", t."Abbreviation"::text, t."Flags", t."FlagsRO", t."Carryover Multiplier", t."Carryover Offset Days",
		t."Carryover Limit Seconds", t."CarryoverTargetLeaveTypeID"
	FROM dbo.LeaveType t ORDER BY t."TypeID";
$$ LANGUAGE sql STABLE;

-- Each employee's leave, earned (positive seconds) and used (negative), with the balance after
-- each entry.
CREATE TABLE dbo.EmployeeLeave (
	"EmployeeID" int NOT NULL,
	"TypeID" int NOT NULL,
	"Day" timestamp NOT NULL,
	"Seconds" int NOT NULL,
	"Balance" int NOT NULL DEFAULT 0
);

-- Balances from effective on become the last balance before it plus the running sum.
CREATE FUNCTION dbo.spEmployeeLeaveRecalc(employee_id int, type_id int, effective timestamp) RETURNS void AS $$
	UPDATE dbo.EmployeeLeave l SET "Balance" = s.balance
	FROM (
		SELECT ctid AS row, COALESCE((SELECT "Balance" FROM dbo.EmployeeLeave b
				WHERE b."EmployeeID" = employee_id AND b."TypeID" = type_id AND b."Day" < effective ORDER BY b."Day" DESC LIMIT 1), 0)
			+ sum("Seconds") OVER (ORDER BY "Day", ctid) AS balance
		FROM dbo.EmployeeLeave e WHERE e."EmployeeID" = employee_id AND e."TypeID" = type_id AND e."Day" >= effective
	) s
	WHERE l.ctid = s.row;
$$ LANGUAGE sql;
