#!/usr/bin/env bash
# Builds the library and runs the tests against MariaDB and the stand-ins, which it starts and stops itself.
set -euo pipefail
source "$(dirname "$0")/services.sh"
install_missing
start_services
cd "$ROOT"
dotnet test tests/IxneNia.Tests.csproj
