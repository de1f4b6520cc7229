#!/bin/bash
# Builds everything and runs the tests under Mono; needs a display (DISPLAY, e.g. Xvfb).
set -e
cd "$(dirname "$0")"
bash build.sh
bash deploy.sh 18080
runner=$(dotnet nuget locals global-packages --list | sed 's/^[^/]*//')xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
status=0
MONO_IOMAP=all mono "$runner" tests/bin/Debug/net48/CALMEVIA.Tests.dll -parallel none -noshadow -xml /tmp/calmevia-tests.xml "$@" || status=$?
python3 -c "
import xml.etree.ElementTree as ET
a = ET.parse('/tmp/calmevia-tests.xml').getroot().find('assembly')
print('tests: %s passed, %d failed' % (a.get('passed'), int(a.get('failed')) + int(a.get('errors'))))"
exit $status
