#!/usr/bin/env bash
# Stand-in for the CaldeDor transfer server: makes and trusts its certificate when needed, builds it,
# starts it in the background, waits until it answers and writes its pid to <data>/server.pid
# (log: <data>/server.log). Stop it with stop.sh.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
data="${CALDEDOR_STANDIN_DATA:-/tmp/caldedor-standin}"
url="${CALDEDOR_STANDIN_URL:-https://127.0.0.1:5443}"
mkdir -p "$data"

if [ -f "$data/server.pid" ] && kill -0 "$(cat "$data/server.pid")" 2>/dev/null; then
    echo "The CaldeDor server stand-in is already running (pid $(cat "$data/server.pid"))."
    exit 0
fi

bash "$here/trust-cert.sh"
dotnet build "$here/CaldeDorServer.csproj" -nologo -v q
cd "$here"
nohup dotnet "$here/bin/Debug/net10.0/CaldeDorServer.dll" >"$data/server.log" 2>&1 &
pid=$!
echo "$pid" > "$data/server.pid"

for _ in $(seq 1 60); do
    if curl -sf "$url/CaldeDor/api/plugin/version" >/dev/null 2>&1; then
        echo "The CaldeDor server stand-in answers at $url (pid $pid)."
        exit 0
    fi
    if ! kill -0 "$pid" 2>/dev/null; then
        echo "The CaldeDor server stand-in stopped; its log:" >&2
        cat "$data/server.log" >&2
        rm -f "$data/server.pid"
        exit 1
    fi
    sleep 1
done
echo "The CaldeDor server stand-in did not answer at $url; its log:" >&2
cat "$data/server.log" >&2
kill "$pid" 2>/dev/null || true
rm -f "$data/server.pid"
exit 1
