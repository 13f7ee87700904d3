#!/usr/bin/env bash
# Installs what is missing (Debian packages), builds every project and runs every test, with the
# SQL Server stand-in started for the BralaTix tests and stopped at the end.
set -euo pipefail
cd "$(dirname "$0")"
sudo=""
[ "$(id -u)" -eq 0 ] || sudo=sudo

missing=()
for package in mono-devel xvfb xauth postgresql python3-psycopg2; do
    dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
    $sudo apt-get update
    $sudo env DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

dotnet build Tools.sln
trap '$sudo bash stubs/sqlserver/stop.sh' EXIT
$sudo bash stubs/sqlserver/start.sh

log=$(mktemp)
set +e
xvfb-run -a dotnet test Tools.sln --no-build 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
set -e
# One closing line for all the test projects.
grep -E '^(Passed|Failed)!' "$log" | awk -F'[:,]' '{ failed += $2; passed += $4 } END { print passed " passed, " failed " failed" }'
rm -f "$log"
exit "$status"
