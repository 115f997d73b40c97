#!/usr/bin/env bash
# Starts MariaDB and the stand-ins, then builds and runs the example under Mono.
set -euo pipefail
source "$(dirname "$0")/services.sh"
install_missing
start_services
cd "$ROOT"
dotnet build examples/IxneNia.Example.csproj -o "$RUN/example" > "$RUN/example-build.log" || { cat "$RUN/example-build.log"; exit 1; }
mono "$RUN/example/IxneNia.Example.exe"
