#!/usr/bin/env bash
# Starts the local PostgreSQL 15 cluster (127.0.0.1:5432, trust authentication for local connections),
# creates common_410 and tenant_410 when they are not there and runs every part's sql/*.sql on both
# (the platform's own, 010, first: the parts' views read its tables).
set -euo pipefail
cd "$(dirname "$0")"
conf=/etc/postgresql/15/main
[ -d "$conf" ] || pg_createcluster 15 main >/dev/null
sed -i -E 's/^(local|host)(\s+\S+\s+\S+\s+(\S+\s+)?)(peer|md5|scram-sha-256)\s*$/\1\2trust/' "$conf/pg_hba.conf"
if pg_lsclusters -h | grep -q '^15 \+main .* online'; then pg_ctlcluster 15 main reload; else pg_ctlcluster 15 main start; fi
export PGOPTIONS="-c client_min_messages=warning"
psql="psql -h 127.0.0.1 -p 5432 -U postgres -v ON_ERROR_STOP=1 -q"
for db in common_410 tenant_410; do
  [ "$($psql -d postgres -tAc "select 1 from pg_database where datname='$db'")" = 1 ] || $psql -d postgres -c "create database $db"
  for f in 010_EllanoPlatform/sql/*.sql $(ls */sql/*.sql | grep -v "^010_" | sort); do $psql -d "$db" -f "$f"; done
done
