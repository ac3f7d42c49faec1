#!/usr/bin/env bash
# 构建 TestWebApp 并用 nginx + fastcgi-mono-server4 在 127.0.0.1:端口 上服务，fastcgi 用端口+1（前台运行，结束时两个服务一起停止）
# 用法：./run.sh [端口，默认 8080] [网站目录，给出时不构建，原样服务]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-8080}
site=${2:-}
if [ -z "$site" ]; then
    site=$here/src/TestWebApp
    dotnet build "$site/TestWebApp.csproj" -nologo -v q
fi
site=$(cd "$site" && pwd)
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
sed -e "s|@RUN@|$run|g" -e "s|@PORT@|$port|g" -e "s|@FASTCGI@|$((port + 1))|g" -e "s|@SITE@|$site|g" "$here/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$((port + 1)) &
nginx -c "$run/nginx.conf" &
echo "http://127.0.0.1:$port/"
wait -n
