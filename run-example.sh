#!/bin/bash
# Builds and starts one example: ./run-example.sh NAME [ARGS]; with no NAME it lists them.
source "$(dirname "$0")/.ci/setup.sh"
declare -A EXAMPLES=(
    [dbclient]="$ROOT/examples/aaDBClientExample/bin/Debug/aaDBClientExample.exe \"\$ELLELIX_PG\""
    [tagpicker]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe tagpicker"
    [tagpickerform]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe tagpickerform"
    [trend]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe trend"
    [alarms]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe alarms"
    [alarms-history]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe alarms-history"
    [alarms-config]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe alarms-config"
    [alarms-rest]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe alarms-rest"
    [alarms-recent]="$ROOT/examples/ElleLixHost/bin/Debug/ElleLixHost.exe alarms-recent"
)
if [ -z "$1" ] || [ -z "${EXAMPLES[$1]}" ]; then
    echo "usage: $0 NAME [ARGS]"
    echo "examples:"
    for name in "${!EXAMPLES[@]}"; do echo "  $name"; done | sort
    exit 2
fi
name=$1; shift
install_missing
build_solution || exit 1
start_pg
trap stop_pg EXIT
display=""
[ -z "$DISPLAY" ] && display="xvfb-run -a"
eval $display mono ${EXAMPLES[$name]} '"$@"'
