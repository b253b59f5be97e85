#!/usr/bin/env bash
# Starts the server replacement and the start program together: builds both, runs the server on a
# loopback port ($PORT, 5080 by default), points the program at it and passes its options on.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build App.slnx -nologo -v q >&2
PORT=${PORT:-5080}
dotnet stubs/server/bin/Debug/net10.0/Server.dll --urls "http://127.0.0.1:$PORT" >/dev/null 2>&1 &
SERVER=$!
trap 'kill $SERVER' EXIT
for i in $(seq 100); do
	(exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break
	sleep 0.1
done
dotnet host/bin/Debug/net10.0/Host.dll --server "http://127.0.0.1:$PORT" "$@"
