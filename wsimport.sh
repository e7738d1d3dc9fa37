#!/usr/bin/env bash
# Starts WSImport under Mono, building it first if needed.
set -euo pipefail
cd "$(dirname "$0")"
exe=004_WSImport/bin/Debug/net48/WSImport.exe
if [ ! -f "$exe" ] || [ -n "$(find 001_WSCommon 002_IxroDorImporter 004_WSImport stubs -newer "$exe" \( -name '*.cs' -o -name '*.c' -o -name '*.csproj' -o -name '*.resx' -o -name '*.config' \) -print -quit)" ]; then
  dotnet build WSImport.slnx -nologo -v q
fi
cd "$(dirname "$exe")"
exec mono WSImport.exe "$@"
