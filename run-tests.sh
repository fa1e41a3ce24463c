#!/usr/bin/env bash
# Builds everything and runs the tests under Mono against the CaldeDor server stand-in.
set -euo pipefail
cd "$(dirname "$0")"
bash ./install-mono.sh
export MONO_IOMAP=all
dotnet build OutlookAddIn1.slnx
bash stubs/Server/start.sh
trap 'bash stubs/Server/stop.sh' EXIT
log="$(mktemp)"
status=0
dotnet test tests/OutlookAddIn1.Tests/OutlookAddIn1.Tests.csproj --no-build | tee "$log" || status=$?
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/\2 passed, \1 failed/p' "$log"
exit "$status"
