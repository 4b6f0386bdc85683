/*
 * A plain enum whose only member, TabularEmployeeReport, is zero and the default.
 */
namespace WellaRia {
    public enum CustomReportBasisEnum {
        TabularEmployeeReport = 0,
    }
}
