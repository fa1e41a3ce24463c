#!/usr/bin/env bash
# Builds everything and runs the tests under Mono against the CaldeDor server stand-in.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! dpkg -s ca-certificates-mono >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete ca-certificates-mono
fi
export MONO_IOMAP=all
dotnet build OutlookAddIn1.slnx
bash stubs/Server/start.sh
trap 'bash stubs/Server/stop.sh' EXIT
dotnet test tests/OutlookAddIn1.Tests/OutlookAddIn1.Tests.csproj --no-build
