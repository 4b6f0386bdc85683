-- Who belongs to which database role, and to which Windows group, by login name. Windows
-- logins are written DOMAIN\name.
CREATE TABLE dbo.DatabaseRoleMember (
	"Role" text NOT NULL,
	"Member" text NOT NULL
);
INSERT INTO dbo.DatabaseRoleMember VALUES ('db_owner', current_user);

CREATE TABLE dbo.WindowsGroupMember (
	"Group" text NOT NULL,
	"Member" text NOT NULL
);
INSERT INTO dbo.WindowsGroupMember VALUES ('BUILTIN\Administrators', 'HR\administrator');

CREATE FUNCTION dbo.spPermissionDoesDBOwnerContainUsers(OUT contains boolean) AS $$
	SELECT EXISTS (SELECT 1 FROM dbo.DatabaseRoleMember WHERE "Role" = 'db_owner' AND strpos("Member", '\') > 0);
$$ LANGUAGE sql STABLE;

-- NULL when the group is not known.
CREATE FUNCTION dbo.spPermissionIsCurrentUserMemberOf("group" text, OUT is_member boolean) AS $$
	SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.WindowsGroupMember g WHERE g."Group" = "group") THEN NULL
		ELSE EXISTS (SELECT 1 FROM dbo.WindowsGroupMember g WHERE g."Group" = "group" AND g."Member" = current_user) END;
$$ LANGUAGE sql STABLE;

CREATE FUNCTION dbo.spPermissionIsCurrentUserDBOwner(OUT is_owner boolean) AS $$
	SELECT EXISTS (SELECT 1 FROM dbo.DatabaseRoleMember WHERE "Role" = 'db_owner' AND "Member" = current_user);
$$ LANGUAGE sql STABLE;

-- Every login may ask what it may do.
GRANT USAGE ON SCHEMA dbo TO PUBLIC;
GRANT SELECT ON dbo.DatabaseRoleMember, dbo.WindowsGroupMember TO PUBLIC;
