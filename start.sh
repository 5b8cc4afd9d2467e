#!/usr/bin/env bash
# Starts the app: builds, starts the server replacement (its output goes to server.log), then the
# device with the app, which shows the screen as text and reads your touches from the keyboard.
# Options go to the device, e.g. ./start.sh --data /tmp/other-device
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GartaVel.slnx -v q -nologo >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --DataFile "$PWD/stubs/Server/data.json" >server.log 2>&1 &
server=$!
trap 'kill $server' EXIT
until grep -q "listening" server.log; do sleep 0.2; done
dotnet stubs/Device/bin/Debug/net10.0/Device.dll "$@"
