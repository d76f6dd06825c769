#!/usr/bin/env bash
# Stand-in for the game's download site (a game server, not rebuilt): maps downloads.example to this
# machine, makes a throwaway certificate for that name trusted by the system, and serves a folder
# over https (443) and http (80) with python3 until stopped. No other address is contacted.
# Usage: bash stubs/server/serve.sh FOLDER
set -e
dir=$(cd "$1" && pwd)
grep -q ' downloads\.example$' /etc/hosts || echo '127.0.0.1 downloads.example' >> /etc/hosts
crt=/usr/local/share/ca-certificates/downloads.example.crt
key=/etc/ssl/private/downloads.example.key
if [ ! -s "$crt" ] || [ ! -s "$key" ]; then
    mkdir -p /etc/ssl/private /usr/local/share/ca-certificates
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=downloads.example \
        -addext subjectAltName=DNS:downloads.example -keyout "$key" -out "$crt" 2>/dev/null
    update-ca-certificates >/dev/null 2>&1
fi
exec python3 - "$dir" "$crt" "$key" <<'PY'
import functools, http.server, ssl, sys, threading
folder, crt, key = sys.argv[1:4]

class Quiet(http.server.SimpleHTTPRequestHandler):
    def log_message(self, *args):
        pass

handler = functools.partial(Quiet, directory=folder)
http.server.ThreadingHTTPServer.allow_reuse_address = True
plain = http.server.ThreadingHTTPServer(("127.0.0.1", 80), handler)
secure = http.server.ThreadingHTTPServer(("127.0.0.1", 443), handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(crt, key)
secure.socket = context.wrap_socket(secure.socket, server_side=True)
threading.Thread(target=plain.serve_forever, daemon=True).start()
print("serving", folder, flush=True)
secure.serve_forever()
PY
