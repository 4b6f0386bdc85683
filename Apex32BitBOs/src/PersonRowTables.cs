namespace Apex32BitBOs
{
	// The tables of a person that PersonRow gathers; each is read by its own business object.
	public class PersonSelect { }
	public class PersonHome { }
	public class EmployeePayStep { }
	public class EmployeeOrgSelect { }
	public class EmployeeDelegatedManagerSelect { }
	public class EmployeeReviewInfoSelect { }
	public class EmployeeAccount { }
	public class PersonExtendedSelect { }
	public class EmployeeTerminationSelect { }
	public class EmployeeLastCompensationRO { }
	public class EmployeeInOutStatus2 { }
	public class PersonExtendedLanguagesSelect { }
	public class TerminalEmployeeSelect { }
}
