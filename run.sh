#!/bin/bash
# ./run.sh test   installs what a new machine lacks, starts the database, builds and runs the tests
# ./run.sh start  starts the database, the gateway's stand-in, fastcgi-mono-server4 and nginx on http://127.0.0.1:8080/
set -e
cd "$(dirname "$0")"

database() {
    # a server that the machine started at boot may still be starting, or gone
    for try in $(seq 60); do
        pg_isready -q && break
        pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
        sleep 1
    done
    runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'supporttool'" | grep -q 1 ||
        runuser -u postgres -- psql -qc "CREATE ROLE supporttool LOGIN PASSWORD 'supporttool'"
    runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'supporttool'" | grep -q 1 ||
        runuser -u postgres -- createdb -O supporttool supporttool
    PGPASSWORD=supporttool psql -h 127.0.0.1 -U supporttool -d supporttool -qf src/SupportToolDataAccessLayer/schema.sql
}

case "$1" in
test)
    packages="mono-complete mono-fastcgi-server4 nginx-light postgresql"
    if ! dpkg -s $packages >/dev/null 2>&1; then
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
    fi
    database
    dotnet test tests
    ;;
start)
    database
    dotnet build stubs
    nohup mono stubs/bin/GatewayStub.exe > gateway.log 2>&1 &
    nohup fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 > fastcgi.log 2>&1 &
    nginx -p "$PWD/" -c nginx.conf
    ;;
*)
    echo "usage: $0 test|start" >&2
    exit 2
    ;;
esac
