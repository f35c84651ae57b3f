#!/usr/bin/env bash
# Builds, starts the site on a fresh database and runs the tests against it.
set -e
cd "$(dirname "$0")"
bash build.sh
bash start.sh
trap 'bash stop.sh' EXIT
dotnet test tests
