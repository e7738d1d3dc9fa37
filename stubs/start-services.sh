#!/usr/bin/env bash
# Starts what stands in for SQL Server: MariaDB with the IxroDor database (db/schema.sql) and the
# login's user, and the TDS stand-in (stubs/SqlServer) on the loopback address, port 1433.
# Reads IXRODOR_DATABASE, IXRODOR_USER and IXRODOR_PASSWORD; source it to get their defaults.
cd "$(dirname "${BASH_SOURCE[0]}")/.."
: "${IXRODOR_SERVER:=127.0.0.1}" "${IXRODOR_DATABASE:=IXRODOR}" "${IXRODOR_USER:=wsuser}" "${IXRODOR_PASSWORD:=wspass}"
export IXRODOR_SERVER IXRODOR_DATABASE IXRODOR_USER IXRODOR_PASSWORD

if ! mariadb-admin ping >/dev/null 2>&1; then
  service mariadb start >/dev/null || { echo "MariaDB did not start" >&2; return 1 2>/dev/null || exit 1; }
fi
if ! mariadb -e "SELECT 1 FROM \`$IXRODOR_DATABASE\`.PERSONS_ID" >/dev/null 2>&1; then
  mariadb -e "CREATE DATABASE IF NOT EXISTS \`$IXRODOR_DATABASE\`;
    CREATE USER IF NOT EXISTS '$IXRODOR_USER'@'localhost' IDENTIFIED BY '$IXRODOR_PASSWORD';
    GRANT ALL ON \`$IXRODOR_DATABASE\`.* TO '$IXRODOR_USER'@'localhost';"
  mariadb "$IXRODOR_DATABASE" < db/schema.sql
fi

if ! (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; then
  dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q >/dev/null
  nohup dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll >/tmp/wsimport-sqlserver.log 2>&1 &
  for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.2; done
fi
