#!/bin/bash
# Lays the program out as the device held it and applies the installer's settings (src/settings.ini)
# to HKLM\Software\CALMEVIA30, keeping what the program itself wrote there. Argument: the server's
# port (default 18080).
set -e
cd "$(dirname "$0")"
port=${1:-18080}
dir=/ResidentFlash/CALMEVIA30
mkdir -p $dir /Windows
cp src/bin/Debug/net48/CALMEVIA30.exe src/bin/Debug/net48/Device.dll src/bin/Debug/net48/SEUIC.D300CS.dll \
   stubs/native/out/*.dll $dir/
python3 - "$port" "$dir" <<'PY'
import os, sys, wave, xml.etree.ElementTree as ET
port, dir = sys.argv[1], sys.argv[2]
for name in ('success.wav', 'fail.wav'):          # blank placeholders for the program's own sounds
    path = os.path.join(dir, name)
    if not os.path.exists(path):
        w = wave.open(path, 'wb'); w.setnchannels(1); w.setsampwidth(2); w.setframerate(8000)
        w.writeframes(b'\0\0' * 800); w.close()
key = os.path.join(os.environ.get('MONO_REGISTRY_PATH', '/etc/mono/registry'), 'LocalMachine/software/calmevia30')
os.makedirs(key, exist_ok=True)
path = os.path.join(key, 'values.xml')
root = ET.parse(path).getroot() if os.path.exists(path) else ET.Element('values')
for line in open('src/settings.ini', encoding='utf-8'):
    line = line.strip()
    if not line or line.startswith(';'):
        continue
    name, value = line.split('=', 1)
    node = root.find("value[@name='%s']" % name)
    if node is None:
        node = ET.SubElement(root, 'value', name=name, type='string')
    node.text = value.replace('127.0.0.1:18080', '127.0.0.1:' + port)
ET.ElementTree(root).write(path, encoding='utf-8')
PY
