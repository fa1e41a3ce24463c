#!/usr/bin/env bash
# Installs Mono, which runs the add-in and its tests, and the hook that gives Mono the machine's trusted certificates.
set -euo pipefail
if ! command -v mono >/dev/null || ! dpkg -s ca-certificates-mono >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete ca-certificates-mono
fi
