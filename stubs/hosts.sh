# Stand-in setting for DorriTor: points the fixed host names (cloud, MAC/host DNS service, STUN) at 127.0.0.1 in /etc/hosts; idempotent.
LINE="127.0.0.1 dns.contoso.example www.dnsserv.example stun.stunprotocol.org"
HOSTS="${HOSTS_FILE:-/etc/hosts}"
grep -qxF "$LINE" "$HOSTS" 2>/dev/null || echo "$LINE" >> "$HOSTS"
