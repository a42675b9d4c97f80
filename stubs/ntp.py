#!/usr/bin/env python3
"""Stand-in for the time server pool.ntp.org: answers NTP requests on 127.0.0.1:123 with this
machine's clock (seconds since 1900 in bytes 40-43 of the answer)."""
import socket, struct, time

sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
sock.bind(("127.0.0.1", 123))
while True:
    data, peer = sock.recvfrom(512)
    now = time.time() + 2208988800
    answer = bytearray(48)
    answer[0] = 0x1C  # no leap warning, version 3, server mode
    answer[40:48] = struct.pack("!II", int(now), int((now % 1) * 2**32))
    sock.sendto(bytes(answer), peer)
