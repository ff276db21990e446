#!/usr/bin/env bash
# Starts PostgreSQL, creates the databases and tables when they are not there, then builds and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
bash db.sh
dotnet test Ellano.sln "$@"
