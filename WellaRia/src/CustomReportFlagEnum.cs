/*
 * Flags enum whose only bit is Default, 0x0001, so zero means none set.
 */
using System;

namespace WellaRia {
    [Flags]
    public enum CustomReportFlagEnum {
        Default = 0x0001,
    }
}
