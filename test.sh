#!/usr/bin/env bash
# Builds every project and runs all tests under Mono inside a virtual display. The tests keep
# the program's settings and state in a fresh folder (XDG_CONFIG_HOME), not in the user's.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build SimplePacking.sln -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
XDG_CONFIG_HOME="$(mktemp -d)" MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Release/net48/SimplePacking.Tests.dll -parallel none "$@"
