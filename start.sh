#!/usr/bin/env bash
# Builds and starts the operator's program; inside a virtual display where there is none.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build SimplePackingDesktop -c Release -nologo -v q
exe=SimplePackingDesktop/bin/Release/net48/SimplePackingDesktop.exe
if [ -n "${DISPLAY:-}" ]; then
  MONO_IOMAP=all exec mono "$exe"
else
  MONO_IOMAP=all exec xvfb-run -a -s "-screen 0 1280x800x24" mono "$exe"
fi
