/*
 * A plain enum whose only member, Modified, is zero and so the default.
 */
namespace WellaRia {
    public enum CustomReportMenuEnum {
        Modified = 0,
    }
}
