/*
 * A plain enum whose only member, SentDesc, is zero and so the default.
 */
namespace WellaRia {
    public enum ReminderEmailListSortEnum {
        SentDesc = 0,
    }
}
