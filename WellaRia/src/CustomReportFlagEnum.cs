using System;

namespace WellaRia {
    [Flags]
    public enum CustomReportFlagEnum {
        /// <summary>
        /// ReportTemplate4ListItem.Default sets this bit as the literal 1.
        /// </summary>
        Default = 0x0001,
    }
}
