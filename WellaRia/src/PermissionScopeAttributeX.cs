/*
 * Three plain data classes: each one adds fields to the one before it, from the scope and mask
 * numbers through an attribute ID to a display name.
 */
using System.Data.SqlClient;
using System.Windows.Forms;

using ApexBaseClasses;
using Apex32BitBOs;

namespace WellaRia
{
	/// <summary>
	/// Summary description for PermissionScopeAttribute.
	/// </summary>
	public class PermissionScopeAttribute
	{
        public int UID, PermissionMask, DenyMask, ScopeID;
	}

    public class PermissionScopeAttributeX : PermissionScopeAttribute
    {
        public int AttributeID;
    }

    public class PermissionScopeAttributeSelect : PermissionScopeAttributeX
    {
        public string UIDName;
    }
}
