/*
 * Two exclusive choices: Department at zero, the default, and Coverage at one.
 */
namespace WellaRia {
    public enum EmployeeBenefitReportAxisEnum {
        Department = 0,
        Coverage = 1,
    }
}
