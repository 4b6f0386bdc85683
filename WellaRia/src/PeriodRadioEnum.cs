/*
 * Three exclusive choices numbered zero to two; All, at zero, is the default.
 */
namespace WellaRia {
    public enum PeriodRadioEnum {
        All = 0,
        StandardRange = 1,
        CustomPeriod = 2,
    }
}
