#!/bin/bash
# Builds everything and runs the tests under Mono; needs a display (DISPLAY, e.g. Xvfb). Each test class runs
# in a process of its own (the program keeps its state in statics), unless xunit options are given. Every run stays
# in the runner's own AppDomain: unloading a test domain aborts its threads, and Mono now and then hung in that at the end.
set -e
cd "$(dirname "$0")"
bash build.sh
bash deploy.sh 18080
[ -e /dev/snd/controlC0 ] || export ALSA_CONFIG_PATH=$PWD/stubs/alsa-null.conf
export FONTCONFIG_FILE=$PWD/stubs/fonts.conf
runner=$(dotnet nuget locals global-packages --list | sed 's/^[^/]*//')xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
status=0
rm -f /tmp/calmevia-tests-*.xml
run() {
    MONO_IOMAP=all mono "$runner" tests/bin/Debug/net48/CALMEVIA.Tests.dll -parallel none -noshadow -noappdomain -xml /tmp/calmevia-tests-$1.xml "${@:2}" || status=1
}
if [ $# -gt 0 ]; then
    run 0 "$@"
else
    # StartTests first: on a new device the program's first start writes its default settings.
    for f in tests/StartTests.cs $(ls tests/*Tests.cs | grep -v /StartTests.cs); do
        run "$(basename "$f" .cs)" -class "CALMEVIA.Tests.$(basename "$f" .cs)"
    done
fi
python3 -c "
import glob, xml.etree.ElementTree as ET
p = f = 0
for x in glob.glob('/tmp/calmevia-tests-*.xml'):
    a = ET.parse(x).getroot().find('assembly')
    p += int(a.get('passed')); f += int(a.get('failed')) + int(a.get('errors'))
print('tests: %d passed, %d failed' % (p, f))"
exit $status
