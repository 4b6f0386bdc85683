/*
 * Six consecutive values from zero, each named after one IReportColumn property.
 */
namespace WellaRia {
    public enum ReportColumnFieldEnum {
        Order = 0,
        Caption = 1,
        Column = 2,
        Example = 3,
        Group = 4,
        FieldID = 5,
    }
}
