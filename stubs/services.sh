#!/bin/bash
# Starts / stops the local stand-ins the client needs: VendorServer (the vendor's licence,
# block-check, update-check and balance HTTPS services on 127.0.0.1:443) and, if present,
# the SIP server (stubs/kamailio/kamailio.sh).
# Usage (as root): bash stubs/services.sh start|stop     Both are safe to run twice.
set -e

STUBS="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
WORK=/tmp/evlafen-services
PIDFILE="$WORK/vendorserver.pid"
LOGFILE="$WORK/vendorserver.log"
PFX_PASS=evlafen-dev
CA_FILE=/usr/local/share/ca-certificates/evlafen-dev.crt
HOSTS_LINE="127.0.0.1 licensing.example vendor.example"

port_open() {
    (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null
}

server_running() {
    [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null
}

start() {
    mkdir -p "$WORK"

    grep -qxF "$HOSTS_LINE" /etc/hosts || echo "$HOSTS_LINE" >> /etc/hosts

    if [ ! -f "$WORK/cert.pem" ] || [ ! -f "$WORK/cert.pfx" ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 \
            -keyout "$WORK/key.pem" -out "$WORK/cert.pem" \
            -subj "/CN=licensing.example" \
            -addext "subjectAltName=DNS:licensing.example,DNS:vendor.example,DNS:localhost" \
            -addext "basicConstraints=critical,CA:TRUE" 2>/dev/null
        # Mono reads only the older PKCS#12 encryption (SHA1 + 3DES).
        openssl pkcs12 -export -in "$WORK/cert.pem" -inkey "$WORK/key.pem" -out "$WORK/cert.pfx" \
            -passout "pass:$PFX_PASS" -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
    fi
    if ! cmp -s "$WORK/cert.pem" "$CA_FILE"; then
        cp "$WORK/cert.pem" "$CA_FILE"
        update-ca-certificates    # its Mono hook (cert-sync) adds the certificate to Mono's store
    fi

    if server_running; then
        echo "VendorServer already running (pid $(cat "$PIDFILE"))"
    else
        EXE="$(ls "$STUBS"/VendorServer/bin/*/net48/VendorServer.exe 2>/dev/null | head -n 1)"
        if [ -z "$EXE" ]; then
            dotnet build "$STUBS/VendorServer/VendorServer.csproj"
            EXE="$(ls "$STUBS"/VendorServer/bin/*/net48/VendorServer.exe | head -n 1)"
        fi
        nohup mono "$EXE" "$WORK/cert.pfx" "$PFX_PASS" "$STUBS" >> "$LOGFILE" 2>&1 &
        echo $! > "$PIDFILE"
        for _ in $(seq 1 100); do
            port_open && break
            server_running || { echo "VendorServer failed to start, see $LOGFILE" >&2; exit 1; }
            sleep 0.1
        done
        port_open || { echo "VendorServer not answering on port 443, see $LOGFILE" >&2; exit 1; }
        echo "VendorServer running (pid $(cat "$PIDFILE")), log $LOGFILE"
    fi

    if [ -f "$STUBS/kamailio/kamailio.sh" ]; then
        bash "$STUBS/kamailio/kamailio.sh" start
    fi
}

stop() {
    if server_running; then
        kill "$(cat "$PIDFILE")"
        for _ in $(seq 1 50); do
            server_running || break
            sleep 0.1
        done
        echo "VendorServer stopped"
    fi
    rm -f "$PIDFILE"

    if [ -f "$STUBS/kamailio/kamailio.sh" ]; then
        bash "$STUBS/kamailio/kamailio.sh" stop
    fi
}

case "$1" in
    start) start ;;
    stop) stop ;;
    *) echo "Usage: $0 start|stop" >&2; exit 2 ;;
esac
