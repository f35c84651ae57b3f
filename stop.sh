#!/usr/bin/env bash
# Stops what start.sh started.
run=/var/tmp/backoffice
nginx -c $run/nginx.conf -s stop 2>/dev/null
for p in sqlserver fastcgi; do [ -f $run/$p.pid ] && kill $(cat $run/$p.pid) 2>/dev/null; rm -f $run/$p.pid; done
su postgres -c "/usr/lib/postgresql/15/bin/pg_ctl -D $run/pg -w stop" >/dev/null 2>&1
exit 0
