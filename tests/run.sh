#!/usr/bin/env bash
# Builds everything (the WPF program included), starts MariaDB and sshd on loopback for the
# service tests, then runs the tests. Runs as root on Debian; safe to run twice.
set -euo pipefail
cd "$(dirname "$0")/.."

# The servers that MySqlService's and SshService's tests talk to.
missing=()
for pkg in mariadb-server openssh-server procps; do
    dpkg -s "$pkg" >/dev/null 2>&1 || missing+=("$pkg")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi

# MariaDB: a password user on 127.0.0.1 with rights on the game server's two databases.
service mariadb status >/dev/null 2>&1 || service mariadb start >/dev/null
mysql < stubs/hk4e-db.sql
mysql -e "CREATE USER IF NOT EXISTS 'hk4e'@'127.0.0.1' IDENTIFIED BY 'hk4e-test';
GRANT ALL ON db_hk4e_user_gio.* TO 'hk4e'@'127.0.0.1';
GRANT ALL ON db_hk4e_config_gio.* TO 'hk4e'@'127.0.0.1';"

# sshd on 127.0.0.1:2222 with password login for a test user of its own.
id hk4etest >/dev/null 2>&1 || useradd -m -s /bin/bash hk4etest
echo 'hk4etest:hk4e-test' | chpasswd
ssh-keygen -A >/dev/null
mkdir -p /run/sshd
pgrep -f 'sshd -p 2222' >/dev/null || /usr/sbin/sshd -p 2222 -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes

dotnet build Hk4eGm.slnx
dotnet test tests/Hk4eGm.Tests --no-build
