#!/usr/bin/env bash
# Starts the blog: fastcgi-mono-server4 behind nginx on 127.0.0.1:$PORT (8080 unless told another),
# serving the web root $WEBROOT (web/ unless told another, which is then built first).
# Makes the data file App_Data/telrevex.db from App_Data/schema.sql when it is missing.
# Ctrl-C or SIGTERM stops both servers.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
if [ -z "${WEBROOT:-}" ]; then
  dotnet build "$here/telrevex.csproj" -nologo -v q
fi
root=$(cd "${WEBROOT:-$here/web}" && pwd)
port=${PORT:-8080}
[ -f "$root/App_Data/telrevex.db" ] || sqlite3 "$root/App_Data/telrevex.db" < "$root/App_Data/schema.sql"

run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
user root;
worker_processes 1;
daemon off;
pid $run/nginx.pid;
error_log stderr;
events { worker_connections 64; }
http {
  access_log off;
  include /etc/nginx/mime.types;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$port;
    root $root;
    location ~* ^/(App_Data|bin)/ { return 404; }
    location = / { rewrite ^ /Default.aspx last; }
    location ~* \.(gif|jpg|png|css|js|ico)\$ { try_files \$uri =404; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass unix:$run/mono.sock;
    }
  }
}
CONF

fastcgi-mono-server4 --applications=/:"$root" --socket=unix:"$run/mono.sock" &
mono_pid=$!
nginx -e stderr -p "$run" -c "$run/nginx.conf" &
nginx_pid=$!
stop() {
  kill "$nginx_pid" "$mono_pid" 2>/dev/null || true
  wait "$nginx_pid" "$mono_pid" 2>/dev/null || true
  rm -rf "$run"
}
trap 'stop; exit 0' INT TERM
echo "telrevex blog: http://127.0.0.1:$port/ (web root $root)"
wait -n "$nginx_pid" "$mono_pid" || true
stop
