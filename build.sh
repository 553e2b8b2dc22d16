#!/usr/bin/env bash
# Builds Embedded.sln and runs the tests (net48 under Mono, WinForms under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/SerialPty/libptyshim.so stubs/SerialPty/ptyshim.c -ldl
dotnet build Embedded.sln
set +e
# One Xvfb for the whole run, on a display number it picks free itself (-displayfd), so that
# another X server starting on this machine at the same time can't take it.
xvfb_out=$(mktemp); test_log=$(mktemp)
Xvfb -displayfd 1 -screen 0 1280x1024x24 -nolisten tcp >"$xvfb_out" 2>/dev/null &
xvfb_pid=$!
trap 'kill $xvfb_pid 2>/dev/null; rm -f "$xvfb_out" "$test_log"' EXIT
for _ in $(seq 300); do [ -s "$xvfb_out" ] && break; sleep 0.1; done
export DISPLAY=":$(head -1 "$xvfb_out")"
# Each test is listed as it ends; a test still running after 15 min is stopped and named (blame).
LD_PRELOAD="$PWD/stubs/SerialPty/libptyshim.so" MONO_IOMAP=all \
  dotnet test tests/Tests.csproj --no-build --logger "console;verbosity=normal" \
    --blame-hang-timeout 15m --blame-hang-dump-type none 2>&1 | tee "$test_log"
status=${PIPESTATUS[0]}
set -e
passed=$(sed -nE 's/^ +Passed: *([0-9]+)$/\1/p' "$test_log" | tail -1)
failed=$(sed -nE 's/^ +Failed: *([0-9]+)$/\1/p' "$test_log" | tail -1)
# each failed test with its error message and the head of its stack trace
grep -E -A10 '^ +Failed [A-Za-z]' "$test_log" | sed -E 's/^ +Failed /failed test: /' || true
echo "${passed:-0} passed, ${failed:-0} failed"
[ "${passed:-0}" -gt 0 ] || exit 1
exit "$status"
