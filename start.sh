#!/usr/bin/env bash
# Starts the backend stand-in (stubs/EnterpriseApi) on 127.0.0.1 and the phone stand-in
# (stubs/Phone) pointed at it. Settings: ENTERPRISE_API_PORT (default 5080), ENTERPRISE_PHONE_DATA.
set -euo pipefail
cd "$(dirname "$0")"
port="${ENTERPRISE_API_PORT:-5080}"

dotnet build stubs/EnterpriseApi/EnterpriseApi.csproj -v q -nologo >/dev/null
dotnet build stubs/Phone/Phone.csproj -v q -nologo >/dev/null

ENTERPRISE_API_PORT="$port" dotnet stubs/EnterpriseApi/bin/Debug/net10.0/EnterpriseApi.dll >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done

ENTERPRISE_API_URL="http://127.0.0.1:$port/api/" dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
