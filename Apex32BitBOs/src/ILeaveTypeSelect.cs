/*
 * A read-only contract exposing an ID, two names and two flag sets.
 */
namespace Apex32BitBOs
{
	public interface ILeaveTypeSelect
	{
		LeaveTypeROEnum FlagsRO { get; }
		int TypeID { get; }
		string Type { get; }
		string Abbreviation { get; }
		LeaveTypeFlagEnum Flags { get; }
	}
}
