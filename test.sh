#!/usr/bin/env bash
# Builds and tests the whole solution. Installs what is missing from Debian's packages, then starts
# on loopback the Redis servers the RedisAdmin tests run against, and stops them when it ends.
set -euo pipefail
cd "$(dirname "$0")"

missing=()
for tool in redis-server:redis-server redis-sentinel:redis-sentinel redis-cli:redis-tools openssl:openssl xvfb-run:xvfb; do
    command -v "${tool%%:*}" >/dev/null || missing+=("${tool#*:}")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi

work=$(mktemp -d)
pids=()
stop() {
    [ ${#pids[@]} -gt 0 ] && kill "${pids[@]}" 2>/dev/null
    wait 2>/dev/null
    rm -rf "$work"
}
trap stop EXIT

export REDIS_HOST=127.0.0.1 REDIS_PORT=16379 REDIS_USER=admin REDIS_PASSWORD=secret \
    REDIS_TLS_PORT=16380 REDIS_MTLS_PORT=16381 REDIS_TLS_DIR="$work" REDIS_PFX_PASSWORD=secret \
    REDIS_SENTINEL_PORT=16390 REDIS_SERVICE=mymaster REDIS_CLUSTER_PORT=17001

# A private CA, a server certificate for 127.0.0.1 and a client certificate as a PFX.
cd "$work"
openssl req -x509 -new -nodes -newkey rsa:2048 -keyout ca.key -out ca.crt -days 2 -subj /CN=TestCA 2>/dev/null
for name in server client; do
    openssl req -new -nodes -newkey rsa:2048 -keyout $name.key -out $name.csr -subj /CN=127.0.0.1 2>/dev/null
    openssl x509 -req -in $name.csr -CA ca.crt -CAkey ca.key -CAcreateserial -out $name.crt -days 2 \
        -extfile <(echo subjectAltName=IP:127.0.0.1) 2>/dev/null
done
openssl pkcs12 -export -in client.crt -inkey client.key -out client.pfx -passout pass:$REDIS_PFX_PASSWORD
cd - >/dev/null

server() { # name, then arguments
    local name=$1; shift
    redis-server --bind 127.0.0.1 --dir "$work" --save '' --appendonly no --logfile "$work/$name.log" "$@" &
    pids+=($!)
}
server plain --port $REDIS_PORT --user default on nopass '~*' '&*' '+@all' --user $REDIS_USER on ">$REDIS_PASSWORD" '~*' '&*' '+@all'
tls=(--tls-cert-file "$work/server.crt" --tls-key-file "$work/server.key" --tls-ca-cert-file "$work/ca.crt")
server tls --port 0 --tls-port $REDIS_TLS_PORT "${tls[@]}" --tls-auth-clients no
server mtls --port 0 --tls-port $REDIS_MTLS_PORT "${tls[@]}" --tls-auth-clients yes
nodes=()
for port in 17001 17002 17003; do
    server $port --port $port --cluster-enabled yes --cluster-config-file "$work/nodes-$port.conf"
    nodes+=(127.0.0.1:$port)
done
printf 'port %s\nbind 127.0.0.1\ndir %s\nsentinel monitor %s 127.0.0.1 %s 1\n' \
    $REDIS_SENTINEL_PORT "$work" $REDIS_SERVICE $REDIS_PORT > "$work/sentinel.conf"
redis-sentinel "$work/sentinel.conf" --logfile "$work/sentinel.log" &
pids+=($!)

ready() { for _ in $(seq 100); do "$@" ping 2>/dev/null | grep -q PONG && return 0; sleep 0.1; done; "$@" ping; }
for port in $REDIS_PORT $REDIS_SENTINEL_PORT 17001 17002 17003; do ready redis-cli -p $port; done
ready redis-cli --tls --cacert "$work/ca.crt" -p $REDIS_TLS_PORT
ready redis-cli --tls --cacert "$work/ca.crt" --cert "$work/client.crt" --key "$work/client.key" -p $REDIS_MTLS_PORT
redis-cli --cluster create "${nodes[@]}" --cluster-yes >/dev/null
for _ in $(seq 100); do
    redis-cli -p 17001 cluster info | grep -q cluster_state:ok && break
    sleep 0.2
done

dotnet test All.slnx "$@"
