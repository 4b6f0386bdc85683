/*
 * A plain enum whose only member, TotalPremiums, is zero and so the default.
 */
namespace WellaRia {
    public enum EmployeeBenefitDataEnum {
        TotalPremiums = 0,
    }
}
