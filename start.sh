#!/usr/bin/env bash
# Starts the club's member server stand-in, then the app on the console phone pointed at it.
set -euo pipefail
cd "$(dirname "$0")"
port="${PORT:-5080}"
dotnet build Frontend.sln -nologo -v q
dotnet stubs/MemberApi/bin/Debug/net10.0/MemberApi.dll --urls "http://127.0.0.1:$port" ${SEED:+--seed "$SEED"} > /dev/null &
server=$!
trap 'kill $server' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2> /dev/null; do sleep 0.2; done
dotnet stubs/AndroidHost/bin/Debug/net10.0/AndroidHost.dll --api "http://127.0.0.1:$port" --music stubs/AndroidHost/Music
