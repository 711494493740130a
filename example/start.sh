#!/usr/bin/env bash
# Starts the server stand-in and the game against it (two processes on 127.0.0.1); the game's
# log goes to standard output. Arguments go to the game, e.g. --seconds 30.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo
dotnet build example/Example.csproj -v q -nologo
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/EatMe.Example.dll "$@"
