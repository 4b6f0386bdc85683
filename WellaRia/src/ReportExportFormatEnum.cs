/*
 * A plain enum whose only member, CSV, is zero and so the default.
 */
namespace WellaRia {
    public enum ReportExportFormatEnum {
        CSV = 0,
    }
}
