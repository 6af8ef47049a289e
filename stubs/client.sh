#!/bin/sh
# Stand-in for the game client (a host program, not rebuilt): says which client was started and with what,
# on the terminal and in client.log in the folder it is started from.
echo "client started: $(basename "$0") $*" | tee -a client.log
