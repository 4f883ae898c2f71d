#!/usr/bin/env bash
# Builds every project and runs all tests under Mono inside a virtual display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build SimplePacking.sln -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Release/net48/SimplePacking.Tests.dll -parallel none "$@"
