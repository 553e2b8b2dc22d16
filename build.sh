#!/usr/bin/env bash
# Builds Embedded.sln and runs the tests (net48 under Mono, WinForms under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/SerialPty/libptyshim.so stubs/SerialPty/ptyshim.c -ldl
dotnet build Embedded.sln
set +e
LD_PRELOAD="$PWD/stubs/SerialPty/libptyshim.so" MONO_IOMAP=all xvfb-run -a \
  dotnet test tests/Tests.csproj --no-build 2>&1 | tee /tmp/embedded-test.log
status=${PIPESTATUS[0]}
set -e
line=$(grep -E "^(Passed|Failed)!" /tmp/embedded-test.log | tail -1)
passed=$(echo "$line" | sed -nE 's/.*Passed: *([0-9]+).*/\1/p')
failed=$(echo "$line" | sed -nE 's/.*Failed: *([0-9]+),.*/\1/p')
echo "${passed:-0} passed, ${failed:-0} failed"
[ "${passed:-0}" -gt 0 ] || exit 1
exit "$status"
