#!/bin/bash
# Builds Security, then runs its tests (run.sh test) or its program (run.sh start) under Mono.
# Run as root: the first run installs the Debian packages that the build, the tests and the program need.
set -e
cd "$(dirname "$0")"
packages="mono-devel libmono-system-windows-forms4.0-cil ca-certificates-mono xvfb xauth gnome-keyring libsecret-1-0 dbus-x11 openssl"
dpkg -s $packages >/dev/null 2>&1 || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $packages; }
case "$1" in
test)
    xvfb-run -a dotnet test tests
    ;;
start)
    dotnet build 001_runjadesso
    # Without a display of its own, the form opens on a virtual one (DISPLAY=:99 to see or click it).
    if [ -z "$DISPLAY" ]
    then
        Xvfb :99 -screen 0 1024x768x24 &
        export DISPLAY=:99
        sleep 2
    fi
    exec mono 001_runjadesso/bin/Debug/net48/run_jade_sso.exe
    ;;
*)
    echo "usage: run.sh test | start" >&2
    exit 2
    ;;
esac
