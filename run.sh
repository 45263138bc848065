#!/bin/bash
# Builds Security, then runs its tests (run.sh test) or its program (run.sh start [userName]) under Mono,
# against the Entra ID and Graph stand-in. Run as root: stubs/setup.sh sets the machine up first.
set -e
cd "$(dirname "$0")"
bash stubs/setup.sh
# MSAL keeps the token cache in the Secret Service keyring on Linux: the tests and the program run in a
# D-Bus session of their own with an unlocked gnome-keyring.
if [ -z "$SECURITY_DBUS_SESSION" ]
then
    SECURITY_DBUS_SESSION=1 exec dbus-run-session -- bash "$0" "$@"
fi
echo -n security | gnome-keyring-daemon --unlock --components=secrets >/dev/null 2>&1
# The application (client) and directory (tenant) IDs, unless set already.
export ClientId=${ClientId:-3f6c2a9e-5b1d-4c8e-9a7f-2d4b6e8c0a11} Tenant=${Tenant:-7a1e4c2b-9d3f-4e6a-8b5c-1f2e3d4c5b6a}
case "$1" in
test)
    xvfb-run -a dotnet test tests
    ;;
start)
    dotnet build run_jade_sso
    dotnet build stubs/SignIn
    # The sign-in stand-in signs on the user named (else the first in users.json) as the sign-in window
    # would on Windows; Logon then finds that account in the token cache.
    read -r user password < <(python3 -c 'import json, sys
users = json.load(open("stubs/EntraId/users.json"))
name = (sys.argv[1] or users[0]["userName"]).lower()
print(*next((u["userName"], u["password"]) for u in users if u["userName"].lower() == name))' "$2")
    mono stubs/SignIn/bin/Debug/net48/SignIn.exe "$user" "$password"
    # Without a display of its own, the form opens on a virtual one (DISPLAY=:99 to see or click it).
    if [ -z "$DISPLAY" ]
    then
        Xvfb :99 -screen 0 1024x768x24 &
        export DISPLAY=:99
        sleep 2
    fi
    exec mono run_jade_sso/bin/Debug/net48/run_jade_sso.exe
    ;;
*)
    echo "usage: run.sh test | start [userName]" >&2
    exit 2
    ;;
esac
