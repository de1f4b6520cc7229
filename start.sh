#!/bin/bash
# Starts the program the way the device did: builds if needed, lays it out in /ResidentFlash/CALMEVIA30,
# applies the settings, starts the server replacement and runs CALMEVIA30.exe under Mono.
set -e
cd "$(dirname "$0")"
bash build.sh
bash deploy.sh 18080
[ -e /dev/snd/controlC0 ] || export ALSA_CONFIG_PATH=$PWD/stubs/alsa-null.conf
export FONTCONFIG_FILE=$PWD/stubs/fonts.conf
mono stubs/server/bin/Debug/net48/CALMEVIA.Server.exe 18080 > /tmp/calmevia-server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
cd /ResidentFlash/CALMEVIA30
MONO_IOMAP=all mono CALMEVIA30.exe
