/*
 * Bit flags for selecting user fields, here Division and EEO4Fn, which can be combined.
 */
using System;

namespace WellaRia {
    [Flags]
    public enum UserFieldEnum {
        Division = 0x0001,
        EEO4Fn = 0x0002,
    }
}
