#!/usr/bin/env bash
# Builds the solution and runs every test under Mono, windows under Xvfb; installs the Debian packages it needs when missing.
# Prints a closing line "N passed, N failed" and exits non-zero on any failure.
set -eu
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || ! command -v sqlite3 >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth sqlite3
fi
dotnet build LabelPrinting.sln -nologo -v:q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
# the runner runs from a folder of its own: it is the program's StartupPath in the tests, where they write settings files
runner_dir=$(mktemp -d)
trap 'rm -rf "$runner_dir"' EXIT
cp "$packages"/xunit.runner.console/2.9.3/tools/net472/xunit.* "$runner_dir"
runner="$runner_dir/xunit.console.exe"
out=tests/LabelPrinting.Tests/bin/Debug/net48
rm -f "$out/results.xml"
export MONO_IOMAP=all
status=0
xvfb-run -a mono "$runner" "$out/LabelPrinting.Tests.dll" -parallel none -xml "$out/results.xml" || status=$?
if [ ! -f "$out/results.xml" ]; then echo "the test runner wrote no results"; echo "0 passed, 1 failed"; exit 1; fi
read -r passed failed < <(sed -n 's/.*<assembly .* passed="\([0-9]*\)" failed="\([0-9]*\)".*/\1 \2/p' "$out/results.xml" | head -1)
echo "${passed:-0} passed, ${failed:-1} failed"
[ "$status" -eq 0 ] && [ "${failed:-1}" -eq 0 ] && [ "${passed:-0}" -gt 0 ]
