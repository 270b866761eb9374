#!/usr/bin/env bash
# Starts or stops the stand-in managed servers (managed_server.py) in a network namespace of their
# own, joined to this machine by a veth pair: this machine is 10.254.0.1 there and each server has
# the address that servers/servers.json gives it. The module's own address lookup
# (HPBIOSSingletonResource) asks for the route to 10.0.2.4; that address is put on this machine's
# end of the pair, so it points at this machine. Needs root.
#
# Usage: stubs/servers.sh start|stop
set -eu
here=$(cd "$(dirname "$0")" && pwd)
state=${SELVIDOR_STUBS_STATE:-/tmp/selvidor-stubs}
ns=${SELVIDOR_NETNS:-selvidor}

stop() {
    if [ -f "$state/servers.pid" ]; then
        kill "$(cat "$state/servers.pid")" 2>/dev/null || true
        rm -f "$state/servers.pid"
    fi
    ip netns pids $ns 2>/dev/null | xargs -r kill 2>/dev/null || true
    ip link del sdv-host 2>/dev/null || true
    ip netns del $ns 2>/dev/null || true
    rm -rf "$state/scratch"
}

start() {
    stop
    mkdir -p "$state/shares" "$state/scratch"
    ip netns add $ns
    ip link add sdv-host type veth peer name sdv-srv
    ip link set sdv-srv netns $ns
    ip addr add 10.254.0.1/24 dev sdv-host
    ip addr add 10.0.2.4/32 dev sdv-host
    ip link set sdv-host up
    ip netns exec $ns ip link set lo up
    ip netns exec $ns ip link set sdv-srv up
    for address in $(/usr/bin/python3 -c 'import json,sys; print(" ".join(e["address"] for e in json.load(open(sys.argv[1]))))' "$here/servers/servers.json"); do
        ip netns exec $ns ip addr add "$address/24" dev sdv-srv
    done
    ip netns exec $ns setsid /usr/bin/python3 "$here/managed_server.py" "$state/scratch" > "$state/servers.log" 2>&1 &
    echo $! > "$state/servers.pid"
    for _ in $(seq 1 100); do
        grep -q ready "$state/servers.log" && return 0
        sleep 0.2
    done
    cat "$state/servers.log" >&2
    return 1
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
