#!/bin/bash
# Commands (2) and (3) of the README: starts the stand-in servers (as root: they change /etc/hosts
# and listen on port 443), runs the softphone under Mono and stops the servers when it ends.
# Build first (test.sh, or `dotnet build EvlaFen.slnx`). Arguments go to the program (e.g. tel:1002).
set -euo pipefail
cd "$(dirname "$0")"

trap 'bash stubs/services.sh stop' EXIT
bash stubs/services.sh start
MONO_IOMAP=all mono src/bin/Debug/net48/EvlaFen.exe "$@"
