/*
 * Timecard report column layouts, stored as short values numbered zero through four.
 */
namespace WellaRia {
    public enum TimecardReportColumnRadioEnum : short {
        DayWeek = 0,
        Week = 1,
        Payroll = 2,
        Month = 3,
        DayPayroll = 4,
    }
}
