#!/bin/bash
# Installs what is missing, builds the solution, starts PostgreSQL and runs the tests under Xvfb.
set -e
source "$(dirname "$0")/.ci/setup.sh"
install_missing
build_solution
start_pg
trap stop_pg EXIT
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
results=$(mktemp /tmp/ellelix-tests.XXXXXX.xml)
set +e
xvfb-run -a mono "$runner" "$ROOT/tests/ElleLix.Tests/bin/Debug/ElleLix.Tests.dll" -noshadow -parallel none -xml "$results" "$@"
rc=$?
python3 - "$results" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find('assembly')
    print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
except Exception as e:
    print('no test results:', e)
PY
rm -f "$results"
exit $rc
