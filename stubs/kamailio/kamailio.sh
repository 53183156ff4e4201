#!/bin/bash
# Starts or stops Debian's kamailio with this folder's kamailio.cfg on 127.0.0.1:5060 (UDP).
# Usage: kamailio.sh start|stop|status
# Scratch folder (pid file, log): $EVLAFEN_KAMAILIO_RUN, default /tmp/evlafen-kamailio.
set -u

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
RUN="${EVLAFEN_KAMAILIO_RUN:-/tmp/evlafen-kamailio}"
PIDFILE="$RUN/kamailio.pid"
LOG="$RUN/kamailio.log"

running() {
    [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null
}

# true when kamailio answers an OPTIONS on 127.0.0.1:5060
answers() {
    local reply=""
    printf 'OPTIONS sip:127.0.0.1:5060 SIP/2.0\r\nVia: SIP/2.0/UDP 127.0.0.1:9;rport;branch=z9hG4bK%s\r\nMax-Forwards: 70\r\nFrom: <sip:probe@127.0.0.1>;tag=%s\r\nTo: <sip:127.0.0.1>\r\nCall-ID: probe-%s@127.0.0.1\r\nCSeq: 1 OPTIONS\r\nContent-Length: 0\r\n\r\n' \
        "$RANDOM$RANDOM" "$RANDOM" "$RANDOM$RANDOM" >"$RUN/probe.txt"
    exec 3<>/dev/udp/127.0.0.1/5060 || return 1
    cat "$RUN/probe.txt" >&3 2>/dev/null   # one write, one datagram
    reply="$(timeout 1 head -c 7 <&3 2>/dev/null)"   # head reads the whole datagram
    exec 3<&- 3>&-
    case "$reply" in SIP/2.0*) return 0 ;; *) return 1 ;; esac
}

stop() {
    if running; then
        local pid
        pid="$(cat "$PIDFILE")"
        kill "$pid" 2>/dev/null
        for _ in $(seq 1 50); do
            kill -0 "$pid" 2>/dev/null || break
            sleep 0.1
        done
        kill -0 "$pid" 2>/dev/null && kill -9 "$pid" 2>/dev/null
    fi
    rm -f "$PIDFILE"
}

start() {
    stop
    mkdir -p "$RUN"
    local bin mpath
    bin="$(command -v kamailio || echo /usr/sbin/kamailio)"
    mpath="$(ls -d /usr/lib/*/kamailio/modules 2>/dev/null | head -n 1)"
    [ -n "$mpath" ] || mpath="$(ls -d /usr/lib/kamailio/modules 2>/dev/null | head -n 1)"
    local args=(-f "$HERE/kamailio.cfg" -P "$PIDFILE" -DD -E -m 64 -M 8
                -A "DBURL=\"text://$HERE/db\"")
    [ -n "$mpath" ] && args+=(-L "$mpath")
    "$bin" -c "${args[@]}" >"$LOG" 2>&1 || { cat "$LOG" >&2; echo "kamailio: bad config" >&2; return 1; }
    nohup "$bin" "${args[@]}" >"$LOG" 2>&1 </dev/null &
    local child=$!
    for _ in $(seq 1 50); do
        kill -0 "$child" 2>/dev/null || break
        if running && answers; then
            echo "kamailio listening on udp:127.0.0.1:5060 (pid $(cat "$PIDFILE" 2>/dev/null))"
            return 0
        fi
        sleep 0.2
    done
    echo "kamailio did not start; log: $LOG" >&2
    tail -n 30 "$LOG" >&2
    stop
    return 1
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    status) if running && answers; then echo running; else echo stopped; exit 1; fi ;;
    *) echo "usage: $0 start|stop|status" >&2; exit 2 ;;
esac
