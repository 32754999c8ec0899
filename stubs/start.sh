#!/bin/sh
# Starts the program on the sample layout with its stand-ins: the game-server stand-in on
# 127.0.0.1:8630, the browser stand-in first on PATH, and an Xvfb display when none is set.
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${GAME_DIR:-/tmp/game}
dotnet build "$top/Game.csproj" -nologo -v q
"$top/stubs/sample-layout.sh" "$dir"
# The runtime runs under the program's name, so that Mono names the process as Windows does and
# the single-instance check at start sees a second copy.
cp "$(readlink -f "$(command -v mono)")" "$dir/bin/Game"
python3 "$top/stubs/game_server.py" 8630 &
server=$!
trap 'kill $server' EXIT
export PATH="$top/stubs/browser:$PATH" MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then
  "$dir/bin/Game" "$dir/bin/Game.exe"
else
  xvfb-run -a -s "-screen 0 1280x1024x24" "$dir/bin/Game" "$dir/bin/Game.exe"
fi
