#!/usr/bin/env bash
# Builds and serves the site on http://127.0.0.1:8080/ with its own MariaDB (port 3307),
# the Mono FastCGI server (port 9000) and nginx, all on loopback; logs go to .run/.
#   bash site.sh start | stop | test
set -eu
cd "$(dirname "$0")"
root=$PWD
run=$root/.run
sock=$run/mysqld.sock

start() {
    mkdir -p "$run"
    dotnet build src --nologo -v q > "$run/build.log" 2>&1 || { cat "$run/build.log"; exit 1; }
    if [ ! -d "$run/db" ]; then
        mariadb-install-db --no-defaults --datadir="$run/db" --user="$(id -un)" > "$run/mariadb-install.log" 2>&1
    fi
    setsid mariadbd --no-defaults --datadir="$run/db" --socket="$sock" --pid-file="$run/mariadb.pid" \
        --port=3307 --bind-address=127.0.0.1 --skip-name-resolve --user="$(id -un)" \
        --log-error="$run/mariadb.log" > /dev/null 2>&1 < /dev/null &
    for _ in $(seq 60); do [ -S "$sock" ] && break; sleep 1; done
    mariadb --no-defaults -S "$sock" -u root <<SQL
CREATE DATABASE IF NOT EXISTS pos;
CREATE USER IF NOT EXISTS 'pos'@'127.0.0.1' IDENTIFIED BY 'pos';
GRANT ALL ON pos.* TO 'pos'@'127.0.0.1';
SQL
    mariadb --no-defaults -S "$sock" -u root pos < schema.sql
    setsid fastcgi-mono-server4 --applications=/:"$root/src" --socket=tcp:127.0.0.1:9000 \
        > "$run/fastcgi.log" 2>&1 < /dev/null &
    echo $! > "$run/fastcgi.pid"
    nginx -p "$root" -e .run/nginx-error.log -c nginx.conf
    for _ in $(seq 120); do
        curl -sf -o /dev/null http://127.0.0.1:8080/invoicenoshow.aspx && { echo "serving http://127.0.0.1:8080/invoicenoshow.aspx"; return; }
        sleep 1
    done
    echo "the page did not answer; see $run/*.log" >&2
    exit 1
}

stop() {
    for pid in "$run/nginx.pid" "$run/fastcgi.pid" "$run/mariadb.pid"; do
        [ -f "$pid" ] || continue
        p=$(cat "$pid")
        rm -f "$pid"
        kill "$p" 2> /dev/null || continue
        for _ in $(seq 30); do kill -0 "$p" 2> /dev/null || break; sleep 1; done
    done
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    test)
        trap stop EXIT
        start
        dotnet test tests --nologo
        ;;
    *) echo "usage: bash site.sh start | stop | test" >&2; exit 2 ;;
esac
