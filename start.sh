#!/bin/sh
# Builds the screen, creates web/App_Data/ixlelin.db from db/schema.sql when it is missing, and serves
# http://127.0.0.1:8080/UID02150A.aspx?ZZLiveBlock=DEMO through fastcgi-mono-server4 and nginx until stopped.
set -e
cd "$(dirname "$0")"
dotnet build UID02150A.csproj
mkdir -p web/App_Data
[ -f web/App_Data/ixlelin.db ] || sqlite3 web/App_Data/ixlelin.db < db/schema.sql
fastcgi-mono-server4 /applications=/:"$PWD/web" /socket=tcp:127.0.0.1:9150 &
FASTCGI=$!
trap 'kill $FASTCGI' EXIT INT TERM
nginx -p "$PWD/" -c nginx.conf
