#!/usr/bin/env bash
# Starts the game's server stand-in on a loopback port, then the game (host/) with GAME_SERVER_URL pointing at it;
# the server stops when the game ends. Commands for the screen and touch stand-in are read from standard input.
set -eu
cd "$(dirname "$0")"
PORT=${PORT:-5123}
dotnet build Torre.slnx -nologo -v q >&2
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" 2>>gameserver.log &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/"$PORT") 2>/dev/null && break; sleep 0.1; done
GAME_SERVER_URL=http://127.0.0.1:$PORT dotnet host/bin/Debug/net10.0/Host.dll
