#!/usr/bin/env bash
# The README's start: builds the module, starts the stand-ins (the managed servers, which need
# root, and the update site), opens PowerShell with the module imported, and stops the stand-ins
# when PowerShell exits.
set -e
cd "$(dirname "$0")"
/usr/bin/python3 -c "import paramiko" 2>/dev/null || { apt-get update -q; apt-get install -y -q python3-paramiko; }
dotnet tool restore > /dev/null
dotnet build SelviDor.csproj -v q -nologo
bash stubs/servers.sh start
/usr/bin/python3 stubs/update_site.py 2> /dev/null &
site=$!
trap 'kill $site; bash stubs/servers.sh stop' EXIT
ProgramFiles=$PWD/out/ProgramFiles/ PSModulePath=$PWD/out/ProgramFiles/MellaDor/PowerShell/Modules \
PATH=$PWD/stubs/bin:$PATH http_proxy=http://127.0.0.1:18080 \
    dotnet pwsh -NoLogo -NoExit -Command "Import-Module SelviDor"
