#!/bin/sh
# The controller's side of the driver's SSH command keys (stubs/MelsaNiaSsh/sshd.sh): what the key
# runs is logged to DIR/commands.log and answered with the controller's closing line.
# Usage (forced command): shell.sh reboot|watchdog DIR
echo "$1" >> "$2/commands.log"
case "$1" in
  reboot) echo "Warning, will be REBOOT" ;;
  watchdog) echo "watchdog test: feeding stopped"; echo "**END**" ;;
esac
