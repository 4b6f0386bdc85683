#!/usr/bin/env bash
# Builds the HR program and runs its tests under Mono, installing first what a new machine lacks.
set -euo pipefail
cd "$(dirname "$0")"
. stubs/settings

if ! command -v mono >/dev/null || [ ! -e /usr/lib/mono/4.5/Facades/netstandard.dll ] || [ ! -e /usr/lib/mono/4.5/Novell.Directory.Ldap.dll ]; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends mono-runtime mono-devel \
		libmono-system-data4.0-cil libmono-system-configuration4.0-cil libmono-system-xml-linq4.0-cil \
		libmono-system-transactions4.0-cil libmono-ldap4.0-cil
fi

stubs/start

dotnet build HR.slnx -nologo -v q -clp:ErrorsOnly

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe"
log=$(mktemp)
status=0
mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none 2>&1 | tee "$log" || status=$?
# The closing line in the plain form: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | tail -1 |
	while read -r total errors failed skipped; do echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; done
rm -f "$log"
exit $status
