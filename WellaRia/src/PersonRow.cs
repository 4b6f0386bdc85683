/*
 * PersonRow gathers everything loaded for one person in a single object. Each related record, such
 * as work, home, pay step, org, review, termination, compensation, languages and terminal, has its
 * own field. Most records also have a matching permission mask field that says what the current
 * caller may do with that part. The class has no methods, so nothing checks a mask against its
 * record. Filling and enforcing these fields is left to the code that uses the class.
 */
using Apex32BitBOs;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.Security.Principal;
using System.Windows.Forms;

using ApexBaseClasses;

namespace WellaRia
{
    /// <summary>
    /// The masks come in two widths: custom fields, in/out status, delegated manager and terminal
    /// use ReadWriteEnum, so only read and write can be expressed for them. Every other part uses
    /// ReadWriteCreateDeleteEnum, so it can also carry create and delete rights. The successor and
    /// predecessor names and initials are NullableString, which keeps "no successor" apart from an
    /// empty name. CustomFieldTextArray has no mask of its own; CustomFieldsPermissionMask covers
    /// all of it. RoleMask, ListAs, PersonID and Terminated describe the person as a whole rather
    /// than any one record.
    /// </summary>
    public class PersonRow
	{
        /// <summary>
        /// custom
        /// </summary>
        public string[] CustomFieldTextArray;

        /// <summary>
        /// work table
        /// </summary>
        public PersonSelect Work;

        /// <summary>
        /// home table
        /// </summary>
        public PersonHome Home;

        /// <summary>
        /// pay step
        /// </summary>
        public EmployeePayStep PayStep;

        /// <summary>
        /// org table
        /// </summary>
        public EmployeeOrgSelect Org;

        /// <summary>
        /// delegated manager
        /// </summary>
        public EmployeeDelegatedManagerSelect DelegatedManager;

        /// <summary>
        /// review table
        /// </summary>
        public EmployeeReviewInfoSelect Review;

        /// <summary>
        /// security account mode
        /// </summary>
        public EmployeeAccount SecurityAccount;

        /// <summary>
        /// personal table
        /// </summary>
        public PersonExtendedSelect PersonalExt;

        /// <summary>
        /// termination table
        /// </summary>
        public EmployeeTerminationSelect Termination;

        /// <summary>
        /// last compensation
        /// </summary>
        public EmployeeLastCompensationRO Compensation;

        /// <summary>
        /// status
        /// </summary>
        public EmployeeInOutStatus2 InOut;

        /// <summary>
        /// languages
        /// </summary>
        public PersonExtendedLanguagesSelect Languages;

        /// <summary>
        /// terminal
        /// </summary>
        public TerminalEmployeeSelect Terminal;

        /// <summary>
        /// successor
        /// </summary>
        public NullableString SuccessorNames, SuccessorInitials, SucceedsNames, SucceedsInitials;

        /// <summary>
        /// custom field permission mask
        /// </summary>
        public ReadWriteEnum CustomFieldsPermissionMask;

        /// <summary>
        /// work permission mask
        /// </summary>
        public ReadWriteCreateDeleteEnum WorkPermissionMask;

        /// <summary>
        /// home permission mask
        /// </summary>
        public ReadWriteCreateDeleteEnum HomePermissionMask;

        /// <summary>
        /// review
        /// </summary>
        public ReadWriteCreateDeleteEnum ReviewPermissionMask;

        /// <summary>
        /// pay step
        /// </summary>
        public ReadWriteCreateDeleteEnum PayStepPermissionMask;

        /// <summary>
        /// org
        /// </summary>
        public ReadWriteCreateDeleteEnum OrgPermissionMask;

        /// <summary>
        /// personal
        /// </summary>
        public ReadWriteCreateDeleteEnum PersonalPermissionMask;

        /// <summary>
        /// account (delegate)
        /// </summary>
        public ReadWriteCreateDeleteEnum AccountPermissionMask;

        /// <summary>
        /// termination
        /// </summary>
        public ReadWriteCreateDeleteEnum TerminationPermissionMask;

        /// <summary>
        /// compensation
        /// </summary>
        public ReadWriteCreateDeleteEnum CompensationPermissionMask;

        /// <summary>
        /// successor relationship
        /// </summary>
        public ReadWriteCreateDeleteEnum SuccessorPermissionMask;

        /// <summary>
        /// predecessor relationship
        /// </summary>
        public ReadWriteCreateDeleteEnum SucceedsPermissionMask;

        /// <summary>
        /// in/out status
        /// </summary>
        public ReadWriteEnum InOutPermissionMask;

        /// <summary>
        /// delegated manager
        /// </summary>
        public ReadWriteEnum DelegatedManagerMask;

        /// <summary>
        /// languages
        /// </summary>
        public ReadWriteCreateDeleteEnum LanguagePermissionMask;

        /// <summary>
        /// terminal
        /// </summary>
        public ReadWriteEnum TerminalPermissionMask;

        /// <summary>
        /// role;
        /// </summary>
        public PersonRoleEnum RoleMask;

        /// <summary>
        /// listas
        /// </summary>
        public string ListAs;

        /// <summary>
        /// person id
        /// </summary>
        public int PersonID;

        /// <summary>
        /// terminated
        /// </summary>
        public bool Terminated;
    }
}
