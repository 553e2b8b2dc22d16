#!/bin/sh
# Stand-in for the SSH server of a MELSANIA access controller (018): a private OpenSSH sshd
# (Debian package openssh-server, a system user "nas" as the driver logs in) on ADDRESS:22 (the
# driver names no port), serving the two command keys the driver holds in _cmd1_private_key and
# _cmd2_private_key. Each key runs its controller command (shell.sh): cmd1 reboots, cmd2 starts the
# watchdog test; what was run is appended to DIR/commands.log.
# Usage: sh sshd.sh DIR ADDRESS CMD1_PUBLIC_KEY_FILE CMD2_PUBLIC_KEY_FILE   (runs in the foreground)
set -e
DIR=$(cd "$1" && pwd); HERE=$(cd "$(dirname "$0")" && pwd)
[ -f "$DIR/host_key" ] || ssh-keygen -q -t ed25519 -N "" -f "$DIR/host_key"
: > "$DIR/commands.log"; chmod 666 "$DIR/commands.log"
cp "$HERE/shell.sh" "$DIR/shell.sh"; chmod 755 "$DIR" "$DIR/shell.sh"  # "nas" may not reach the build folder
{
  printf 'command="/bin/sh %s reboot %s",no-port-forwarding %s\n' "$DIR/shell.sh" "$DIR" "$(cat "$3")"
  printf 'command="/bin/sh %s watchdog %s",no-port-forwarding %s\n' "$DIR/shell.sh" "$DIR" "$(cat "$4")"
} > "$DIR/authorized_keys"
chmod 644 "$DIR/authorized_keys"
cat > "$DIR/sshd_config" <<CONF
ListenAddress $2:22
HostKey $DIR/host_key
PidFile $DIR/sshd.pid
AuthorizedKeysFile $DIR/authorized_keys
StrictModes no
UsePAM no
PasswordAuthentication no
KbdInteractiveAuthentication no
PubkeyAuthentication yes
AllowUsers nas
PubkeyAcceptedAlgorithms +ssh-rsa
HostKeyAlgorithms +ssh-rsa
CONF
mkdir -p /run/sshd
exec /usr/sbin/sshd -D -e -f "$DIR/sshd_config"
