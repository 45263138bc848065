#!/bin/bash
# Sets this machine up for Security's tests and program, as root, and may run again: installs the Debian
# packages, makes a CA and a certificate for login.microsoftonline.com and graph.microsoft.com and trusts
# the CA (Mono's store too), points both names at this machine, and starts the Entra ID and Graph
# stand-in (EntraId/) in the background unless one answers already.
set -e
cd "$(dirname "$0")"
packages="mono-devel libmono-system-windows-forms4.0-cil ca-certificates-mono xvfb xauth gnome-keyring libsecret-1-0 dbus-x11 openssl curl"
dpkg -s $packages >/dev/null 2>&1 || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $packages; }
certs=/var/lib/selrovel-stand-in
if [ ! -f /usr/local/share/ca-certificates/selrovel-stand-in-ca.crt ]
then
    mkdir -p $certs
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=SelroVel stand-in CA" -keyout $certs/ca.key -out $certs/ca.crt
    openssl req -newkey rsa:2048 -nodes -subj "/CN=login.microsoftonline.com" -keyout $certs/server.key -out $certs/server.csr
    openssl x509 -req -days 3650 -in $certs/server.csr -CA $certs/ca.crt -CAkey $certs/ca.key -CAcreateserial -out $certs/server.crt \
        -extfile <(echo "subjectAltName=DNS:login.microsoftonline.com,DNS:graph.microsoft.com")
    cp $certs/ca.crt /usr/local/share/ca-certificates/selrovel-stand-in-ca.crt
    update-ca-certificates
fi
grep -q "login.microsoftonline.com" /etc/hosts || echo "127.0.0.1 login.microsoftonline.com graph.microsoft.com" >> /etc/hosts
answers()
{
    curl -s -o /dev/null https://login.microsoftonline.com/common/userrealm/setup?api-version=1.0
}
if ! answers
then
    dotnet build EntraId -c Release
    cd EntraId
    Kestrel__Certificates__Default__Path=$certs/server.crt Kestrel__Certificates__Default__KeyPath=$certs/server.key \
        setsid nohup dotnet bin/Release/net10.0/EntraId.dll --urls https://127.0.0.1:443 >/tmp/selrovel-stand-in.log 2>&1 </dev/null &
    for i in $(seq 60)
    do
        answers && break
        sleep 1
    done
    answers || { cat /tmp/selrovel-stand-in.log; exit 1; }
fi
