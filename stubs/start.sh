#!/bin/sh
# Start command: builds AutoUpdater, puts the stand-ins in place, starts the launcher in its game folder
# (the build output) and serves the update-server stand-in on 127.0.0.1:8642 until Ctrl-C.
set -e
cd "$(dirname "$0")/.."
dotnet build src/AutoUpdater.csproj -nologo -v q
game=src/bin/Debug/net48
cp "$game/AutoUpdater.exe" stubs/server/Launcher/AutoUpdater.exe
for name in $(grep -o '[A-Za-z]*_[0-9]*x[0-9]*\.exe' src/mainForm.cs); do cp stubs/client.sh "$game/$name"; done
export PATH="$PWD/stubs:$PATH"
(cd "$game" && sleep 1 && mono AutoUpdater.exe) &
exec python3 -m http.server 8642 --bind 127.0.0.1 --directory stubs/server
