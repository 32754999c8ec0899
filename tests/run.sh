#!/usr/bin/env bash
# Builds the program and the tests, then runs the tests under Mono on an Xvfb display, and ends
# with one line "N passed, N failed" from the runner's counts.
set -uo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$top/tests/Tests.csproj" -nologo -v q || exit 1
cd "$top/tests/bin" || exit 1
export MONO_IOMAP=all PATH="$top/stubs/browser:$PATH"
xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe Tests.dll -noshadow -xml results.xml 2>&1 \
  | grep -vE '^(sound|speech|braille): |X locale modifiers'
status=${PIPESTATUS[0]}
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("results.xml").getroot().find("assembly")
total, failed = int(a.get("total", 0)), int(a.get("failed", 0)) + int(a.get("errors", 0))
print("%d passed, %d failed" % (total - failed - int(a.get("skipped", 0)), failed))
PY
exit $status
