#!/bin/bash
# Builds everything: the native device stand-ins, the managed stand-ins, the server replacement,
# the program and the tests.
set -e
cd "$(dirname "$0")"
make -s -C stubs/native
dotnet build CALMEVIA.sln -nologo -v q -clp:ErrorsOnly
