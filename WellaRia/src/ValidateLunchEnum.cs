/*
 * Lunch-validation option flags, holding one bit, ExcludeFLSAExempt, at 0x0001.
 */
using System;

namespace WellaRia {
    [Flags]
    public enum ValidateLunchEnum : int {
        ExcludeFLSAExempt = 0x0001,
    }
}
