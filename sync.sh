#!/usr/bin/env bash
# Starts the stand-ins with the sample database and directory, runs the LDAP sync service once
# with the example configuration (QuaroTo/App.config), then shows the HR people and the
# directory's users as the sync left them.
set -euo pipefail
cd "$(dirname "$0")"
. stubs/settings
stubs/start
dotnet build QuaroTo/QuaroTo.csproj -nologo -v q -clp:ErrorsOnly >/dev/null
(cd QuaroTo/bin/Debug/net48 && mono QuaroTo.exe)
echo "== HR people afterwards"
PGPASSWORD="$HR_DB_PASSWORD" psql -h "$HR_PG_HOST" -p "$HR_PG_PORT" -U "$HR_DB_USER" -d "$HR_DATABASE" -c \
	"SELECT p.\"PersonID\", p.\"First Name\", p.\"Last Name\", p.\"Active Employee\" AS active, p.\"Employee Number\", p.\"Email\", p.\"Title\", p.\"ManagerID\", c.\"Value\" AS phone
	FROM dbo.Person p LEFT JOIN dbo.PersonCustomField c ON c.\"PersonID\" = p.\"PersonID\" AND c.\"FieldID\" = 2 ORDER BY 1"
echo "== Directory users afterwards"
ldapsearch -x -LLL -H "ldap://127.0.0.1:$HR_LDAP_PORT/" -b "ou=People,dc=hr,dc=example" "(objectClass=user)" employeeID title physicalDeliveryOfficeName
