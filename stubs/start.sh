#!/usr/bin/env bash
# Starts DraroRo here from the current (working) folder: builds it, starts the stand-in versions
# server (stubs/versions/ on 127.0.0.1:8731), puts stubs/DraroRo.exe.config beside the exe and runs
# the exe under Xvfb and Mono. Arguments (e.g. Debug <port>) are passed on.
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
bin="$root/src/DraroRo/bin/Debug/net48"
dotnet build "$root/src/DraroRo/DraroRo.csproj" -nologo -v q >/dev/null
cp "$root/stubs/DraroRo.exe.config" "$bin/DraroRo.exe.config"
python3 -m http.server 8731 --bind 127.0.0.1 --directory "$root/stubs/versions" >/dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
sleep 1
TEMP=/tmp MONO_IOMAP=all xvfb-run -a mono "$bin/DraroRo.exe" "$@"
