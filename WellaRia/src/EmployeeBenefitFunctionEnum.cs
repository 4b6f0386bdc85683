/*
 * A plain enum whose only member, Sum, is zero and so the default.
 */
namespace WellaRia {
    public enum EmployeeBenefitFunctionEnum {
        Sum = 0,
    }
}
