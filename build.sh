#!/usr/bin/env bash
# Builds the stand-ins in stubs/: the SQL Server stand-in and the DevExpress stand-in (copied into src/bin/).
set -e
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/stubs/SqlServer" -c Release -o "$here/stubs/SqlServer/bin" -nologo -v q
dotnet build "$here/stubs/DevExpress" -c Release -o "$here/src/bin" -nologo -v q
