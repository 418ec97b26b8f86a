#!/usr/bin/env bash
# Starts the app on the phone stand-in against the server stand-in:  bash stubs/start.sh [data-file]
# Builds if needed, starts stubs/UsosServer on a free 127.0.0.1 port with its sample data (or the
# file given), points the app's server and error-log settings at it, runs the phone (commands on
# standard input), and stops the server when the phone quits. The phone's storage is the folder
# MIRILIO_PHONE_STORAGE, else stubs/phone-data.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
data=()
[ $# -gt 0 ] && data=("$(realpath "$1")")
dotnet build "$root/stubs/Device/Device.csproj" -nologo -v q >/dev/null
dotnet build "$root/stubs/UsosServer/UsosServer.csproj" -nologo -v q >/dev/null
log=$(mktemp)
dotnet "$root/stubs/UsosServer/bin/Debug/net10.0/UsosServer.dll" "${data[@]}" >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true; rm -f "$log"' EXIT
url=""
while [ -z "$url" ]; do
  kill -0 $server 2>/dev/null || { cat "$log"; exit 1; }
  sleep 0.2
  url=$(grep -o 'http://127\.0\.0\.1:[0-9]*' "$log" | head -n 1 || true)
done
export MIRILIO_API_URL="$url/" MIRILIO_LOG_URL="$url/errorlog/logerror.php"
dotnet "$root/stubs/Device/bin/Debug/net10.0/Device.dll" "${MIRILIO_PHONE_STORAGE:-$root/stubs/phone-data}"
