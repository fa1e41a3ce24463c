#!/usr/bin/env bash
# Stand-in for the CaldeDor transfer server: stops the server start.sh started (pid in <data>/server.pid).
set -euo pipefail
data="${CALDEDOR_STANDIN_DATA:-/tmp/caldedor-standin}"
[ -f "$data/server.pid" ] || exit 0
pid="$(cat "$data/server.pid")"
if kill "$pid" 2>/dev/null; then
    for _ in $(seq 1 30); do
        kill -0 "$pid" 2>/dev/null || break
        sleep 0.5
    done
fi
rm -f "$data/server.pid"
