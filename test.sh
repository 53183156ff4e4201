#!/bin/bash
# Command (1) of the README: on a clean Debian 12 machine, as root, install what the build and the
# tests need, build the program, the stand-ins and the tests, start the servers the tests use
# (stubs/services.sh) and run every test under Xvfb. The servers are stopped at the end.
set -euo pipefail
cd "$(dirname "$0")"

apt-get update -qq
DEBIAN_FRONTEND=noninteractive apt-get install -y -qq \
    mono-devel libmono-system-windows-forms4.0-cil libmono-system-management4.0-cil libgdiplus \
    xvfb xauth kamailio openssl ca-certificates gcc >/dev/null

dotnet build EvlaFen.slnx
trap 'bash stubs/services.sh stop' EXIT
bash stubs/services.sh start
xvfb-run -a dotnet test EvlaFen.slnx --no-build
