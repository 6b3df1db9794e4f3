# Sourced by run-tests.sh and run-example.sh: installs what the project needs on a clean machine,
# builds the solution, and starts a private PostgreSQL cluster on loopback (ELLELIX_PG).

install_missing() {
    local need=()
    command -v mono >/dev/null || need+=(mono-complete)
    command -v xvfb-run >/dev/null || need+=(xvfb)
    command -v xauth >/dev/null || need+=(xauth)
    ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1 || need+=(postgresql)
    command -v gcc >/dev/null || need+=(gcc)
    if [ ${#need[@]} -gt 0 ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
    fi
}

build_solution() {
    dotnet build "$ROOT/ElleLix.sln" -nologo -v q -clp:ErrorsOnly
}

# Runs a PostgreSQL tool as a non-root user when this script runs as root.
pg_as() {
    if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi
}

start_pg() {
    local bin port
    bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
    PGDIR=$(mktemp -d /tmp/ellelix-pg.XXXXXX)
    [ "$(id -u)" = 0 ] && chown postgres "$PGDIR"
    port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
    echo ellelix > "$PGDIR/pw"
    pg_as "$bin/initdb" -D "$PGDIR/data" -U ellelix --pwfile="$PGDIR/pw" --auth=scram-sha-256 -E UTF8 >/dev/null
    pg_as "$bin/pg_ctl" -D "$PGDIR/data" -l "$PGDIR/log" -w \
        -o "-h 127.0.0.1 -p $port -k $PGDIR -c max_connections=200" start >/dev/null
    PG_STOP="$bin/pg_ctl -D $PGDIR/data -m fast stop"
    export PGPASSWORD=ellelix
    local psql="$bin/psql -h 127.0.0.1 -p $port -U ellelix -v ON_ERROR_STOP=1 -q"
    $psql -d postgres -c "CREATE DATABASE ellelix" -c "CREATE DATABASE historian"
    for f in "$ROOT"/stubs/historian/*.sql; do
        [ -f "$f" ] && $psql -d historian -f "$f" >/dev/null
    done
    export ELLELIX_PG="Host=127.0.0.1;Port=$port;Username=ellelix;Password=ellelix;Database=ellelix"
}

stop_pg() {
    [ -n "$PG_STOP" ] && pg_as $PG_STOP >/dev/null 2>&1
    [ -n "$PGDIR" ] && rm -rf "$PGDIR"
}

ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
export MONO_IOMAP=all
