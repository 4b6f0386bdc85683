namespace WellaRia {
    public enum PeriodOptionEnum {
        Everything = 0,
        YearToDate = 1,
        LastMonth = 2,
        /// <summary>
        /// The week holding today, from the first day of the week.
        /// </summary>
        ThisWeek = 3,
        /// <summary>
        /// The payroll range holding today.
        /// </summary>
        ThisPayroll = 4,
    }
}
