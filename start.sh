#!/usr/bin/env bash
# Starts the add-in in the example host (in-memory Outlook) against the CaldeDor server stand-in.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! dpkg -s ca-certificates-mono >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete ca-certificates-mono
fi
export MONO_IOMAP=all
dotnet build example/ExampleHost/ExampleHost.csproj
bash stubs/Server/start.sh
trap 'bash stubs/Server/stop.sh' EXIT
mono example/ExampleHost/bin/Debug/net48/ExampleHost.exe
