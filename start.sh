#!/usr/bin/env bash
# Builds TubeCast, starts the stand-in service (stubs/YouTubeStub) on 127.0.0.1:8470 with the demo
# account demo / demo123, keeping received videos in uploads/, and starts TubeCast against it.
set -e
cd "$(dirname "$0")"
dotnet build src/TubeCast.csproj
dotnet build stubs/YouTubeStub/YouTubeStub.csproj
cp stubs/TubeCast.exe.config src/bin/Debug/net48/
mono stubs/YouTubeStub/bin/Debug/net48/YouTubeStub.exe 8470 demo demo123 uploads &
trap 'kill $!' EXIT
if [ -n "${DISPLAY:-}" ]; then mono src/bin/Debug/net48/TubeCast.exe; else xvfb-run -a mono src/bin/Debug/net48/TubeCast.exe; fi
