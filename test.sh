#!/usr/bin/env bash
# Builds the whole solution and runs every test: tests/Program.Tests with dotnet test, and each
# net48 test project under tests/ with xunit.console.exe under Mono. Ends with "tests: N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
passed=0; failed=0; status=0

dotnet build BridgeVarGen.sln -nologo -v q -clp:ErrorsOnly || { echo "build failed"; echo "tests: 0 passed, 0 failed"; exit 1; }

out=$(dotnet test tests/Program.Tests/Program.Tests.csproj --no-build -nologo 2>&1); rc=$?
echo "$out" | grep -vE "^\s*$" | tail -n 20
p=$(echo "$out" | sed -nE 's/.*Passed: *([0-9]+).*/\1/p' | tail -1); f=$(echo "$out" | sed -nE 's/.*Failed: *([0-9]+),.*/\1/p' | tail -1)
passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0})); [ $rc -ne 0 ] && status=1

for proj in tests/*/*.csproj; do
  grep -q "<TargetFramework>net48</TargetFramework>" "$proj" || continue
  name=$(basename "$proj" .csproj); dll="$(dirname "$proj")/bin/Debug/net48/$name.dll"
  runner=$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net48/xunit.console.exe 2>/dev/null | tail -1)
  out=$(mono "$runner" "$dll" -noappdomain -noshadow 2>&1); rc=$?
  echo "$out" | tail -n 20
  t=$(echo "$out" | sed -nE 's/.*Total: *([0-9]+), Errors: *([0-9]+), Failed: *([0-9]+), Skipped: *([0-9]+).*/\1 \2 \3 \4/p' | tail -1)
  read -r total errors fails skips <<< "${t:-0 1 0 0}"
  passed=$((passed + total - errors - fails - skips)); failed=$((failed + errors + fails)); [ $rc -ne 0 ] && status=1
done

echo "tests: $passed passed, $failed failed"
[ $failed -eq 0 ] && exit $status || exit 1
