#!/usr/bin/env bash
# Starts the site: PostgreSQL (fresh database from db/), the SQL Server stand-in, Mono's FastCGI server and nginx.
set -e
here=$(cd "$(dirname "$0")" && pwd)
run=/var/tmp/backoffice
pgbin=/usr/lib/postgresql/15/bin
export MONO_IOMAP=all
bash "$here/stop.sh" 2>/dev/null || true
mkdir -p $run/stt "$here/src/Documents/CSV"
chown postgres $run; chmod 755 $run $run/stt
if [ ! -d $run/pg ]; then su postgres -c "$pgbin/initdb -D $run/pg -A trust -U postgres" >/dev/null; fi
su postgres -c "$pgbin/pg_ctl -D $run/pg -l $run/pg.log -o '-p 55432 -k /tmp' -w start" >/dev/null
psql -h /tmp -p 55432 -U postgres -qc "drop database if exists backoffice" -c "create database backoffice"
psql -h /tmp -p 55432 -U postgres -d backoffice -q -v ON_ERROR_STOP=1 -f "$here/db/schema.sql"
nohup "$here/stubs/SqlServer/bin/SqlServer" 14330 "Host=/tmp;Port=55432;Username=postgres;Database=backoffice" "$here/db" > $run/sqlserver.log 2>&1 &
echo $! > $run/sqlserver.pid
nohup fastcgi-mono-server4 /applications=/:"$here/src" /socket=tcp:127.0.0.1:9000 > $run/fastcgi.log 2>&1 &
echo $! > $run/fastcgi.pid
sed "s#@SRC@#$here/src#" "$here/nginx.conf" > $run/nginx.conf
nginx -c $run/nginx.conf
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/Login.aspx && break; sleep 2; done
echo "Site: http://127.0.0.1:8080/Login.aspx  (login admin / admin123)"
