/*
 * A plain enum whose only member, Employee, is zero and so the default.
 */
namespace WellaRia {
    public enum CheckListNewHireFieldEnum {
        Employee = 0,
    }
}
