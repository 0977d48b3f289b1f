#!/usr/bin/env bash
# The start: builds the game, starts the game server stand-in on 127.0.0.1, then runs the example (the engine's
# part) on this terminal. The server stops when the example ends.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build FenriNo.sln -v:q -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >/tmp/fenrino-server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
dotnet example/bin/Debug/net10.0/Example.dll
