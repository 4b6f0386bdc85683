/*
 * Runs security checks on the current SQL Server connection and describes SQL users, roles and
 * permission attributes. AsyncSecurityCheck.Requery fills its flags from Permissions and Data
 * calls, and IsInsecure combines them. The SQLUser classes build on each other, each adding fields
 * and copying them in CopyTo. PermissionAttribute stores a permission's allowed bits and its
 * current bits as AttributeValueEnum flags and tests them with bitwise AND.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms ;
using System.DirectoryServices;

using Apex32BitBOs;
using ApexBaseClasses;

namespace WellaRia
{
    /// <summary>
	/// Summary description for AsyncCheckSecurity.
	/// </summary>
	public class AsyncSecurityCheck
    {
        /// <summary>
        /// These flags are false until Requery has run at least once.
        /// </summary>
        public bool IsCurrentUserMemberOfBuiltInAdministrators;
        public bool IsCurrentUserSA;
        public bool IsCurrentUserDBOwner;
        public bool DoesDBOwnerContainWindowsUsers;
        public bool IsSAPasswordSetToDefault;
        public bool WasCurrentUserSQLAuthenticated;

        /// <summary>
        /// True on a default sa password alone; otherwise both must hold. For example, a
        /// SQL-authenticated user with Windows users in dbo gives true, but the same user without
        /// them gives false.
        /// </summary>
        public bool IsInsecure
        {
            get
            {
                return 
                  (IsSAPasswordSetToDefault) || (
                    ((IsCurrentUserMemberOfBuiltInAdministrators || WasCurrentUserSQLAuthenticated)
                    && DoesDBOwnerContainWindowsUsers));
            }
        }

        public static string DefaultSAPassword {get {return "DEFAULT_SA_PASSWORD_PLACEHOLDER";}}

        /// <summary>
        /// Each flag is overwritten on every call except IsSAPasswordSetToDefault, which keeps its
        /// previous value if the test connection throws.
        /// </summary>
        public void Requery(SqlConnection openConnection, string connectionString)
        {
            DoesDBOwnerContainWindowsUsers = Permissions.DoesDBOwnerContainUsers(openConnection);
            IsCurrentUserMemberOfBuiltInAdministrators = Permissions.IsCurrentUserMemberOf(openConnection, "BUILTIN\\Administrators").IsTrue();
            IsCurrentUserDBOwner = Permissions.IsCurrentUserDBOwner(openConnection);
            IsCurrentUserSA = Data.IsCurrentSQLUser(connectionString, "sa");
            // The match is case-sensitive and must be at the very start, so a string beginning
            // "user id" or "Server=" counts as not SQL-authenticated.
            WasCurrentUserSQLAuthenticated = connectionString.StartsWith("User ID");

            string database = openConnection.Database;
            string server = openConnection.DataSource;
            SqlConnection saSqlConnection = new SqlConnection();
            try
            {
                // Tries a separate sa login on the same server and database; a non-null result
                // from TestConnection is taken to mean the default password worked.
                IsSAPasswordSetToDefault = (Data.TestConnection(saSqlConnection, 1, database, server, "sa", AsyncSecurityCheck.DefaultSAPassword) != null);
            }
            catch
            {}
        }
    }

    public class SQLUser
    {
        public bool IsSQLUser, IsNTGroup, IsNTUser, IsGuest, IsSA;
        public string NameMaster;

        /// <summary>
        /// Copies every field, including NameMaster by reference.
        /// </summary>
        public void CopyTo(SQLUser target)
        {
            target.IsSQLUser = this.IsSQLUser;
            target.IsNTGroup = this.IsNTGroup;
            target.IsNTUser = this.IsNTUser;
            target.IsGuest = this.IsGuest;
            target.IsSA = this.IsSA;
            target.NameMaster = this.NameMaster;
        }

        /// <summary>
        /// Checked in order, so a user flagged as both SQL user and Windows user reports "SQL
        /// User"; IsGuest and IsSA never affect the text.
        /// </summary>
        public string ObjectName { get
            {
                string retVal;
                if (this.IsSQLUser)
                {
                    retVal = "SQL User";
                }
                else if (this.IsNTUser)
                {
                    retVal = "Windows User";
                }
                else if (this.IsNTGroup)
                {
                    retVal = "Windows Group";
                }
                else
                {
                    retVal = "Unknown";
                }
                return retVal;
            }
        }
    }

    public class SQLUserDB : SQLUser
    {
        public string Name;
        public int UID;
        public bool IsSQLRole, IsPublic, IsDBOwner;

        /// <summary>
        /// Calls the base copy first, so the target receives the SQLUser fields as well as the
        /// database-level ones.
        /// </summary>
        public void CopyTo(SQLUserDB target)
        {
            base.CopyTo(target);
            target.Name = this.Name;
            target.UID = this.UID;
            target.IsSQLRole = this.IsSQLRole;
            target.IsPublic = this.IsPublic;
            target.IsDBOwner = this.IsDBOwner;
        }

        /// <summary>
        /// Declared without override, so it hides the base property. A SQLUserDB accessed through a
        /// SQLUser reference reports the base text and never "SQL Role".
        /// </summary>
        public string ObjectName { get
            {
                string retVal;
                if (this.IsSQLRole)
                {
                    retVal = "SQL Role";
                }
                else
                {
                    retVal = base.ObjectName;
                }
                return retVal;
            }
        }
    }

    public class SQLUserDBMember : SQLUserDB
    {
        public bool IsMember;
    }

    public class SQLUserDBX : SQLUserDB
    {
        public string Permissions, Members;
    }
    /// <summary>
	/// Summary description for PermissionAttribute.
	/// </summary>
	public class PermissionAttribute
	{
        public AttributeValueEnum Domain;
        public int PermissionID;
        public string Text;
        public AttributeValueEnum Value;

        /// <summary>
        /// The only constructor that takes the domain from the caller; the others fix it by the
        /// value's type.
        /// </summary>
        public PermissionAttribute(int permissionID, string text, AttributeValueEnum val, AttributeValueEnum domain)
		{
            Domain = domain;
            Text = text;
            Value = val;
            PermissionID = permissionID;
		}

        /// <summary>
        /// The cast keeps the raw bits, which relies on ReadWriteEnum sharing its Read and Write
        /// values with AttributeValueEnum.
        /// </summary>
        public PermissionAttribute(int permissionID, string text, ReadWriteEnum val)
		{
            Domain = AttributeValueEnum.Read | AttributeValueEnum.Write;
            Text = text;
            Value = (AttributeValueEnum)val;
            PermissionID = permissionID;
		}

        public PermissionAttribute(int permissionID, string text, ReadWriteCreateDeleteEnum val)
        {
            Domain = AttributeValueEnum.Read | AttributeValueEnum.Write | AttributeValueEnum.Create | AttributeValueEnum.Delete;
            Text = text;
            Value = (AttributeValueEnum)val;
            PermissionID = permissionID;
        }

        /// <summary>
        /// The domain is Grant alone, and the value becomes Grant for true or Deny for false.
        /// </summary>
        public PermissionAttribute(int permissionID, string text, bool val)
		{
            this.Domain = AttributeValueEnum.Grant;
            this.Text = text;
            this.Value = val ? AttributeValueEnum.Grant : AttributeValueEnum.Deny;
            this.PermissionID = permissionID;
		}

        /// <summary>
        /// True when any bit overlaps. For example, Value Read|Write with val Write gives true, and
        /// val zero always gives false.
        /// </summary>
        public bool ValuesContain(AttributeValueEnum val)
        {
            return (Value & val) > 0;
        }

        public bool DomainContains(AttributeValueEnum val)
        {
            return (Domain & val) > 0;
        }

        /// <summary>
        /// Counts every defined enum member that shares a bit with val. A member that is itself a
        /// combination is counted too, and a zero-valued member never is.
        /// </summary>
        public static int Count(AttributeValueEnum val)
        {
            int retVal = 0;
            foreach (AttributeValueEnum value in Enum.GetValues(typeof(AttributeValueEnum)))
            {
                if ((val & value) > 0)
                {
                    retVal++;
                }
            }
            return retVal;
        }
    }

    /// <summary>
    /// One object's allowed and denied rights, plus the full set of rights that can apply to it.
    /// </summary>
    public class PermissionRow
	{
        public int ObjectID;
        public string ObjectName;
        public ReadWriteCreateDeleteEnum AllowMask;
        public ReadWriteCreateDeleteEnum DenyMask;
        public ReadWriteCreateDeleteEnum PermissionPossibleMask;
	}

    public class ScopeForAttribute
    {
        public int ScopeID;
        public string Scope;
    }
}
