/*
 * Defines a single used-leave flag bit, SetPendingDeleteLeave at 0x0001.
 */
namespace WellaRia {
    public enum UsedLeaveFlagEnum {
        SetPendingDeleteLeave = 0x0001,
    }
}
