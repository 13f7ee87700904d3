#!/usr/bin/env bash
# Starts the SQL Server stand-in: PostgreSQL, with the sample database made anew from setup.sql,
# then the TDS server on localhost. Port: TDS_PORT (default 1433). Run as root.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${TDS_PORT:-1433}
pidfile=/tmp/bralatix-tds-server.pid

bash "$here/stop.sh" --keep-postgres
read -r version cluster _ < <(pg_lsclusters -h | head -n 1)
pg_ctlcluster "$version" "$cluster" status >/dev/null 2>&1 || pg_ctlcluster "$version" "$cluster" start
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 -f - < "$here/setup.sql"

/usr/bin/python3 "$here/tds_server.py" --port "$port" >/tmp/bralatix-tds-server.log 2>&1 &
echo $! > "$pidfile"
for _ in $(seq 50); do
    if (exec 3<>"/dev/tcp/localhost/$port") 2>/dev/null; then
        echo "SQL Server stand-in listening on localhost:$port"
        exit 0
    fi
    sleep 0.2
done
echo "SQL Server stand-in did not start; see /tmp/bralatix-tds-server.log" >&2
exit 1
