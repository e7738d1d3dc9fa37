#!/usr/bin/env bash
# Starts WSImport under Mono, building it first if needed, with the database stand-ins running.
set -euo pipefail
cd "$(dirname "$0")"
exe=WSImport/bin/Debug/net48/WSImport.exe
if [ ! -f "$exe" ] || [ -n "$(find WSCommon IxroDor.Importer WSImport stubs -newer "$exe" \( -name '*.cs' -o -name '*.c' -o -name '*.csproj' -o -name '*.resx' -o -name '*.config' \) -print -quit)" ]; then
  dotnet build WSImport.slnx -nologo -v q
fi
# MariaDB, the IxroDor database and the SQL Server stand-in; IXRODOR_* default to that login.
source stubs/start-services.sh
cd "$(dirname "$exe")"
exec mono WSImport.exe "$@"
