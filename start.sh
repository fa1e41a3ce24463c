#!/usr/bin/env bash
# Starts the add-in in the example host (in-memory Outlook) against the CaldeDor server stand-in.
set -euo pipefail
cd "$(dirname "$0")"
bash ./install-mono.sh
export MONO_IOMAP=all
dotnet build example/ExampleHost/ExampleHost.csproj
bash stubs/Server/start.sh
trap 'bash stubs/Server/stop.sh' EXIT
mono example/ExampleHost/bin/Debug/net48/ExampleHost.exe
