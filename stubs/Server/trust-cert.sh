#!/usr/bin/env bash
# Stand-in for the CaldeDor transfer server: makes its self-signed certificate (CN localhost, SAN
# localhost and 127.0.0.1) and trusts it on this machine: /usr/local/share/ca-certificates and
# update-ca-certificates, which reaches Mono's store through ca-certificates-mono. Idempotent.
# Written to $CALDEDOR_STANDIN_DATA/cert when that is set, else to bin-cert/ next to this script.
# Each certificate gets its own subject (a random OU): Mono's store files roots by subject hash and
# would keep an earlier "CN=localhost" in place of a new one.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
if [ -n "${CALDEDOR_STANDIN_DATA:-}" ]; then dir="$CALDEDOR_STANDIN_DATA/cert"; else dir="$here/bin-cert"; fi
crt="$dir/caldedor-standin.crt"
key="$dir/caldedor-standin.key"
pfx="$dir/caldedor-standin.pfx"
# One trusted file per certificate folder, so copies of this tree do not replace each other's trust.
trusted="/usr/local/share/ca-certificates/caldedor-standin-$(printf '%s' "$dir" | sha256sum | cut -c1-12).crt"
sudo=""
[ "$(id -u)" -eq 0 ] || sudo=sudo

mkdir -p "$dir"
if [ ! -f "$pfx" ] || ! openssl x509 -checkend 86400 -noout -in "$crt" >/dev/null 2>&1; then
    (
        umask 077
        openssl req -x509 -newkey rsa:2048 -sha256 -days 825 -nodes \
            -keyout "$key" -out "$crt" -subj "/CN=localhost/O=CaldeDor server stand-in/OU=$(openssl rand -hex 8)" \
            -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
            -addext "basicConstraints=critical,CA:TRUE" \
            -addext "keyUsage=critical,digitalSignature,keyEncipherment,keyCertSign" \
            -addext "extendedKeyUsage=serverAuth" 2>/dev/null
        openssl pkcs12 -export -in "$crt" -inkey "$key" -out "$pfx" -passout pass:
    )
    chmod 644 "$crt"
    echo "Made the certificate of the CaldeDor server stand-in in $dir"
fi

if ! cmp -s "$crt" "$trusted"; then
    $sudo cp "$crt" "$trusted"
    $sudo update-ca-certificates
fi
