/*
 * Combinable options for used-leave reports; Zero means that no option bit is set.
 */
using System;

namespace WellaRia {
    [Flags]
    public enum UsedLeaveReportFlagEnum {
        Zero = 0x0000,
        Days = 0x0001,
        Accumulated = 0x0002
    }
}
