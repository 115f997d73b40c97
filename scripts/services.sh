#!/usr/bin/env bash
# Sourced by test.sh and start.sh: installs Mono, MariaDB and aiosmtpd from Debian when missing, starts MariaDB
# (data in a scratch folder), the SMTP stand-in and the HTTP stand-in on 127.0.0.1, loads db/schema.sql, and
# stops what it started when the calling script exits. IXNENIA_RUN sets the scratch folder.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN=${IXNENIA_RUN:-/tmp/ixnenia-run}
DB_PORT=3307
SMTP_PORT=2525
HTTP_PORT=8089
PIDS=()

install_missing() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v mariadbd >/dev/null || need+=(mariadb-server)
  /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
  if [ ${#need[@]} -gt 0 ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
  fi
}

stop_services() {
  for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
  wait 2>/dev/null || true
}

wait_port() {
  for _ in $(seq 60); do
    (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 1
  done
  echo "nothing answers on port $1" >&2; return 1
}

start_services() {
  rm -rf "$RUN" && mkdir -p "$RUN"
  trap stop_services EXIT
  mariadb-install-db --user=root --datadir="$RUN/db" --auth-root-authentication-method=normal > "$RUN/mariadb-install.log"
  mariadbd --user=root --datadir="$RUN/db" --socket="$RUN/mysql.sock" --port=$DB_PORT --bind-address=127.0.0.1 \
    > "$RUN/mariadb.log" 2>&1 &
  PIDS+=($!)
  /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:$SMTP_PORT -c aiosmtpd.handlers.Mailbox "$RUN/maildir" > "$RUN/smtp.log" 2>&1 &
  PIDS+=($!)
  /usr/bin/python3 "$ROOT/stubs/http_stub.py" $HTTP_PORT > "$RUN/http_stub.log" 2>&1 &
  PIDS+=($!)
  wait_port $DB_PORT && wait_port $SMTP_PORT && wait_port $HTTP_PORT
  mariadb --socket="$RUN/mysql.sock" -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS ixnenia;
CREATE USER IF NOT EXISTS 'ixnenia'@'%' IDENTIFIED BY 'ixnenia';
CREATE USER IF NOT EXISTS 'ixnenia'@'localhost' IDENTIFIED BY 'ixnenia';
GRANT ALL ON ixnenia.* TO 'ixnenia'@'%';
GRANT ALL ON ixnenia.* TO 'ixnenia'@'localhost';
SQL
  mariadb --socket="$RUN/mysql.sock" -u root ixnenia < "$ROOT/db/schema.sql"
  export IXNENIA_MAILDIR="$RUN/maildir" MONO_IOMAP=all
}
