#!/usr/bin/env bash
# Starts, in the background, what the library's jobs need on this machine: the SQL Server
# stand-in of stubs/ on 127.0.0.1:1433 with the library's schema, an SMTP server on port 2525
# that prints each mail to /tmp/jalridor/smtp.log, and the e-mail web service (build it first)
# in mono-fastcgi-server4 behind nginx at http://localhost:50155/EmailService.asmx.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p /tmp/jalridor

wait_for_port() {
    for _ in $(seq 100); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.2
    done
    echo "nothing listens on port $1" >&2
    return 1
}

python3 stubs/sqlserver/tds_server.py 1433 Jalridor.DeploymentWorkFlow/src/Database/Schema.sql \
    > /tmp/jalridor/sqlserver.log 2>&1 &
wait_for_port 1433

python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:2525 > /tmp/jalridor/smtp.log 2>&1 &
wait_for_port 2525

web=$PWD/Jalridor.EmailWebService
fastcgi-mono-server4 "/applications=/:$web/src" /socket=tcp:127.0.0.1:9000 > /tmp/jalridor/fastcgi.log 2>&1 &
wait_for_port 9000
nginx -p "$web/src/" -c "$web/host/nginx.conf"
wait_for_port 50155
