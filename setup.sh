#!/usr/bin/env bash
# Installs what the tests and the example need, and configures and starts the local mail servers:
# postfix (SMTP 25, SMTPS 465, SMTP AUTH through dovecot) and dovecot (POP3 110) on 127.0.0.1,
# with a local mailbox user for the tests. Safe to run again while the servers run. Run as root.
set -euo pipefail

MAIL_USER=mdbtest
MAIL_PASS=mdbtest-pass
CERT=/etc/postfix/mdb-localhost.crt
KEY=/etc/postfix/mdb-localhost.key

packages="mono-complete postfix dovecot-core dovecot-pop3d libsqlite3-0 openssl ca-certificates"
missing=""
for p in $packages; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
  echo "postfix postfix/main_mailer_type select Local only" | debconf-set-selections
  echo "postfix postfix/mailname string localhost" | debconf-set-selections
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing > /dev/null
fi

# The tests' mailbox user
if ! id "$MAIL_USER" > /dev/null 2>&1; then
  useradd -m -s /usr/sbin/nologin "$MAIL_USER"
fi
echo "$MAIL_USER:$MAIL_PASS" | chpasswd
home=$(getent passwd "$MAIL_USER" | cut -d: -f6)
install -d -o "$MAIL_USER" -g "$MAIL_USER" -m 700 "$home/Maildir" "$home/Maildir/cur" "$home/Maildir/new" "$home/Maildir/tmp"

# A self-signed certificate for localhost, trusted system-wide; Mono takes it up through its keystore hook
if [ ! -s "$CERT" ] || [ ! -s "$KEY" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
    -addext "subjectAltName=DNS:localhost" -keyout "$KEY" -out "$CERT" 2> /dev/null
  chmod 600 "$KEY"
fi
if ! cmp -s "$CERT" /usr/local/share/ca-certificates/mdb-localhost.crt; then
  cp "$CERT" /usr/local/share/ca-certificates/mdb-localhost.crt
  update-ca-certificates > /dev/null
fi

postconf -e "myhostname = localhost" "mydestination = localhost" "inet_interfaces = loopback-only" \
  "inet_protocols = ipv4" "mynetworks = 127.0.0.0/8" "home_mailbox = Maildir/" \
  "smtpd_sasl_type = dovecot" "smtpd_sasl_path = private/auth" "smtpd_sasl_auth_enable = yes" \
  "smtpd_tls_cert_file = $CERT" "smtpd_tls_key_file = $KEY" "smtpd_tls_security_level = may"
postconf -M "smtps/inet=smtps inet n - n - - smtpd"
postconf -P "smtps/inet/smtpd_tls_wrappermode=yes" "smtps/inet/syslog_name=postfix/smtps"
postconf -F "smtp/inet/chroot = n"
newaliases

cat > /etc/dovecot/local.conf <<EOF
protocols = pop3
listen = 127.0.0.1
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
mail_location = maildir:~/Maildir
service auth {
  unix_listener /var/spool/postfix/private/auth {
    mode = 0660
    user = postfix
    group = postfix
  }
}
EOF

if pidof dovecot > /dev/null; then doveadm reload; else dovecot; fi
if postfix status > /dev/null 2>&1; then postfix reload > /dev/null 2>&1; else postfix start > /dev/null 2>&1; fi

# Wait for the servers to listen
for port in 25 465 110; do
  for i in $(seq 1 50); do
    (exec 3<> /dev/tcp/127.0.0.1/$port) 2> /dev/null && break
    [ "$i" = 50 ] && { echo "nothing listens on 127.0.0.1:$port" >&2; exit 1; }
    sleep 0.2
  done
done
echo "mail servers ready: SMTP 25, SMTPS 465, POP3 110 on 127.0.0.1 (user $MAIL_USER)"
