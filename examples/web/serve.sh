#!/bin/sh
# Serves the example site on http://127.0.0.1:8090/ with Mono's ASP.NET FastCGI server behind nginx.
# (Debian 12's xsp4 stops at start under its Mono 6.8: Mono.Security no longer holds the TLS types it loads.)
cd "$(dirname "$0")"
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 &
trap 'kill $!' EXIT INT TERM
nginx -p "$PWD" -c nginx.conf -g 'daemon off;'
