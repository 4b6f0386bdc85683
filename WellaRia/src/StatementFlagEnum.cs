/*
 * Flags enum whose only bit is IgnoreSmallStatements, 0x0001; zero means none.
 */
using System;

namespace WellaRia {
    [Flags]
    public enum StatementFlagEnum {
        IgnoreSmallStatements = 0x0001,
    }
}
