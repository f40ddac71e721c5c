#!/usr/bin/env bash
# Builds everything, starts the local stand-in server for the tests that need it, runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.slnx
dotnet stubs/Server/bin/Debug/net10.0/StubServer.dll 8765 &
server=$!
# A server already on the port (the README's play command) serves instead; this one has then exited.
trap 'kill $server 2>/dev/null || true' EXIT
dotnet test Game.slnx --no-build
