#!/usr/bin/env bash
# Installs what is missing, builds the site, and starts MariaDB (with the schema), fastcgi-mono-server4 and
# nginx, all on 127.0.0.1. The site then answers at http://127.0.0.1:8080/frmRoleMaster.aspx.
set -e
cd "$(dirname "$0")"
root=$(pwd)
# The site's packages, and the tests' runner for Debian's own python3.
packages="mono-fastcgi-server4 libmono-system-web-extensions4.0-cil mono-mcs nginx mariadb-server python3-pytest python3-requests"
if ! dpkg -s $packages > /dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

dotnet build Security.csproj -nologo -v q

service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS security;
    CREATE USER IF NOT EXISTS security@localhost IDENTIFIED BY 'security';
    GRANT ALL ON security.* TO security@localhost;"
mariadb security < db/schema.sql

pkill -f fastcgi-mono-server4 || true
pkill -x nginx || true
sleep 1
nohup fastcgi-mono-server4 --applications "/:$root/src" --socket=tcp:127.0.0.1:9000 > /tmp/security-fastcgi.log 2>&1 &
cat > /tmp/security-nginx.conf <<NGINX
pid /tmp/security-nginx.pid;
error_log /tmp/security-nginx.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $root/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
NGINX
nginx -c /tmp/security-nginx.conf

# The first request compiles the pages; wait until the sign-in page answers.
for i in $(seq 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/frmLogin.aspx && exit 0
    sleep 2
done
echo "the site did not answer; see /tmp/security-fastcgi.log" >&2
exit 1
