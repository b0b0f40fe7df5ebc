#!/bin/bash
# Starts the portal (start.sh) on a fresh database made from the schema, runs the tests against it, and stops it.
set -e
cd "$(dirname "$0")"
rm -f src/App_Data/Database1.db run/mail.log
mkdir -p run
setsid ./start.sh > run/start.log 2>&1 &
trap "kill -- -$! 2>/dev/null" EXIT
for i in $(seq 90); do curl -sf -o /dev/null http://127.0.0.1:8080/ && break; sleep 2; done
dotnet test tests
