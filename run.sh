#!/bin/bash
# Serves the journal run screens on 127.0.0.1:PORT (default 8080) through fastcgi-mono-server4 behind
# nginx until stopped (Ctrl-C or SIGTERM stops both). Builds first if needed and creates the database
# from src/App_Data/schema.sql when its file is missing. The environment variables JournalDatabase and
# BillingBatchManagerSettings choose other files than src/App_Data/journal.db and
# src/BillingBatchManager.config.
set -e
cd "$(dirname "$0")"
port=${1:-8080}
export JournalDatabase=$(realpath -m "${JournalDatabase:-src/App_Data/journal.db}")
export BillingBatchManagerSettings=$(realpath -m "${BillingBatchManagerSettings:-src/BillingBatchManager.config}")
[ -f src/bin/Welririx.Billing.dll ] || dotnet build src/Welririx.Billing.csproj
[ -f "$JournalDatabase" ] || sqlite3 "$JournalDatabase" < src/App_Data/schema.sql
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
user $(id -un);
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$port;
    root $PWD/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass unix:$run/fastcgi.sock;
    }
  }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=unix:"$run/fastcgi.sock" &
nginx -c "$run/nginx.conf" -g 'daemon off;' &
echo "Serving on http://127.0.0.1:$port/"
wait
