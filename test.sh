#!/usr/bin/env bash
# Starts the stand-ins (installing first what a new machine lacks), builds the HR program and runs
# its tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
. stubs/settings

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
