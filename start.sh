#!/usr/bin/env bash
# Starts the servers (stubs/Servers) on 127.0.0.1, then the phone (stubs/Device) pointed at them.
# Usage: ./start.sh [DATA_FOLDER]    without a folder the phone gets a fresh one (a fresh install).
# DALVEVEL_PORT sets the servers' port (default 5080). Mails of the account server appear in this terminal.
set -euo pipefail
cd "$(dirname "$0")"
port=${DALVEVEL_PORT:-5080}
dotnet build stubs/Servers/Servers.csproj -nologo -v q
dotnet build stubs/Device/Device.csproj -nologo -v q
dotnet run --project stubs/Servers --no-build -- --port "$port" &
servers=$!
trap 'kill $servers 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null; do
  kill -0 $servers 2>/dev/null || { echo "the servers did not start" >&2; exit 1; }
  sleep 0.5
done
export DALVEVEL_SERVER_URL="http://127.0.0.1:$port/"
export DALVEVEL_DEVICE_DIR="${1:-$(mktemp -d -t dalvevel-device-XXXXXX)}"
dotnet run --project stubs/Device --no-build
