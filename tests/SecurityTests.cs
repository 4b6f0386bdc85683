/*
 * Tests that need no database: the IsInsecure rule of AsyncSecurityCheck, the ObjectName
 * precedence of SQLUserDB, and how each PermissionAttribute constructor sets Domain and Value.
 */
using Apex32BitBOs;
using WellaRia;
using Xunit;

namespace Tests
{
	public class SecurityTests
	{
		[Fact]
		public void InsecureWhenDefaultSAPasswordOrAdminsOwnTheDatabase()
		{
			AsyncSecurityCheck check = new AsyncSecurityCheck();
			// IsInsecure is derived from the flags on each read. The default sa password or
			// built-in administrators is enough on its own. Windows users in db_owner count only
			// together with SQL authentication.
			Assert.False(check.IsInsecure);
			check.IsSAPasswordSetToDefault = true;
			Assert.True(check.IsInsecure);
			check.IsSAPasswordSetToDefault = false;
			check.DoesDBOwnerContainWindowsUsers = true;
			Assert.False(check.IsInsecure);
			check.WasCurrentUserSQLAuthenticated = true;
			Assert.True(check.IsInsecure);
			check.WasCurrentUserSQLAuthenticated = false;
			check.IsCurrentUserMemberOfBuiltInAdministrators = true;
			Assert.True(check.IsInsecure);
		}

		[Fact]
		public void UserObjectNames()
		{
			// Precedence, highest first: SQL Role, SQL User, Windows User, Windows Group, and
			// Unknown when no flag is set. Each flag set below outranks the ones set before it.
			SQLUserDB user = new SQLUserDB();
			Assert.Equal("Unknown", user.ObjectName);
			user.IsNTGroup = true;
			Assert.Equal("Windows Group", user.ObjectName);
			user.IsNTUser = true;
			Assert.Equal("Windows User", user.ObjectName);
			user.IsSQLUser = true;
			Assert.Equal("SQL User", user.ObjectName);
			user.IsSQLRole = true;
			Assert.Equal("SQL Role", user.ObjectName);
			// Seen through the SQLUser type, the name is SQL User even with the role flag set, so
			// SQLUserDB hides ObjectName instead of overriding it.
			Assert.Equal("SQL User", ((SQLUser)user).ObjectName);
			SQLUserDB copy = new SQLUserDB();
			user.Name = "hr";
			// CopyTo carries over the name and the flags, so the copy's ObjectName matches.
			user.CopyTo(copy);
			Assert.Equal("hr", copy.Name);
			Assert.Equal("SQL Role", copy.ObjectName);
		}

		[Fact]
		public void PermissionAttributeDomainsAndValues()
		{
			// A ReadWriteEnum value gives a two-value domain that holds Read but not Create.
			PermissionAttribute readWrite = new PermissionAttribute(1, "Pay", ReadWriteEnum.Read);
			Assert.Equal(2, PermissionAttribute.Count(readWrite.Domain));
			Assert.True(readWrite.ValuesContain(AttributeValueEnum.Read));
			Assert.False(readWrite.ValuesContain(AttributeValueEnum.Write));
			Assert.False(readWrite.DomainContains(AttributeValueEnum.Create));
			// ReadWriteCreateDeleteEnum gives a four-value domain, and Write | Delete sets two
			// values.
			PermissionAttribute all = new PermissionAttribute(2, "Home", ReadWriteCreateDeleteEnum.Write | ReadWriteCreateDeleteEnum.Delete);
			Assert.Equal(4, PermissionAttribute.Count(all.Domain));
			Assert.True(all.ValuesContain(AttributeValueEnum.Delete));
			Assert.Equal(2, PermissionAttribute.Count(all.Value));
			// The bool overload maps false to Deny and true to Grant. Its domain holds Grant but
			// not Deny.
			PermissionAttribute denied = new PermissionAttribute(3, "Admin", false);
			Assert.Equal(AttributeValueEnum.Deny, denied.Value);
			Assert.True(denied.DomainContains(AttributeValueEnum.Grant));
			Assert.False(denied.DomainContains(AttributeValueEnum.Deny));
			Assert.Equal(AttributeValueEnum.Grant, new PermissionAttribute(4, "Admin", true).Value);
			// The four-argument form takes value and domain exactly as passed.
			PermissionAttribute given = new PermissionAttribute(5, "Any", AttributeValueEnum.Grant, AttributeValueEnum.Grant | AttributeValueEnum.Deny);
			Assert.True(given.DomainContains(AttributeValueEnum.Deny));
			Assert.Equal("Any", given.Text);
		}
	}
}
