#!/bin/bash
# Restores and builds the solution, then runs every test under Mono with xunit's console
# runner; exits non-zero when the build or any test fails.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Kiosk.slnx -nologo -v:q
cd tests/bin/Debug
set +e
timeout 1800 mono xunit.console.exe Velneto.Tests.dll -noshadow -parallel none -xml ../../TestResults.xml
rc=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse('../../TestResults.xml').getroot().find('assembly')
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
exit $rc
