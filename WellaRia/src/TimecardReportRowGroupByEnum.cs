/*
 * Row grouping choices for timecard reports as short values; Position is 12, not 5.
 */
namespace WellaRia {
    public enum TimecardReportRowGroupByEnum : short {
        Employee = 0,
        Location = 1,
        Division = 2,
        Department = 3,
        Manager = 4,
        Position = 12
    }
}
