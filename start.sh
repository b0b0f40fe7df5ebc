#!/bin/bash
# Builds the portal, makes its database from the schema when there is none, starts the SMTP stand-in,
# fastcgi-mono-server4 and nginx, and serves the site at http://127.0.0.1:8080/ until stopped.
set -e
cd "$(dirname "$0")"
dotnet build src/MvcApplication1.csproj -v q -nologo
[ -f src/App_Data/Database1.db ] || sqlite3 src/App_Data/Database1.db < src/App_Data/schema.sql
mkdir -p run
trap 'kill 0' EXIT
/usr/bin/python3 -u -m aiosmtpd -n -l 127.0.0.1:2525 | tee run/mail.log &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
echo "Voting portal: http://127.0.0.1:8080/"
nginx -p "$PWD" -c nginx.conf
