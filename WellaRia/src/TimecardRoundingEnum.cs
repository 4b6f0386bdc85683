/*
 * Packs timecard rounding choices into bit fields: the time-in modes share the 0x000C bits, and
 * the time-out modes share the next nibble.
 */
namespace WellaRia {
    public enum TimecardRoundingEnum {
        RoundPunchesInsteadOfReports = 0x0001,
        TimeInNearest = 0x0004,
        TimeInUp = 0x0008,
        TimeInDown = 0x000c,
        TimeOutNone = 0x0010,
        TimeOutUp = 0x0020,
        TimeOutDown = 0x0030,
        TimeOutNearest = 0x0040,
        TimeOutNearestDay = 0x0050,
        LogOriginalPunchInEmployeeComment = 0x0100,
        /// <summary>
        /// All covers only 0x00FF, so it leaves out LogOriginalPunchInEmployeeComment at 0x0100.
        /// </summary>
        All = 0x00FF,
    }
}
