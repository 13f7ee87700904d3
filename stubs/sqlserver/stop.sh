#!/usr/bin/env bash
# Stops the SQL Server stand-in's TDS server and, unless --keep-postgres, PostgreSQL.
pidfile=/tmp/bralatix-tds-server.pid
if [ -f "$pidfile" ]; then
    pid=$(cat "$pidfile")
    kill "$pid" 2>/dev/null || true
    while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
    rm -f "$pidfile"
fi
if [ "${1:-}" != "--keep-postgres" ]; then
    read -r version cluster _ < <(pg_lsclusters -h | head -n 1)
    pg_ctlcluster "$version" "$cluster" stop 2>/dev/null || true
fi
exit 0
