#!/usr/bin/env python3
"""Stand-in for the devices on the serial line: a serial clock (format D, A or 0) or a TC-USB
timecode reader (locked or unlocked).

It makes a socat pty pair, links one end where the control panel's Comport list finds it
(/dev/ttyUSB9 unless another path is given), and on the other end sends a frame for the current
time once a second: format D carries UTC and local time, the others local time. Every byte the
service writes to it is printed.

usage: python3 stubs/device.py {D,A,0,tc-locked,tc-unlocked} [port]
"""
import datetime
import os
import subprocess
import sys
import threading
import time


def frame(kind):
    local = datetime.datetime.now()
    utc = datetime.datetime.now(datetime.timezone.utc)
    if kind == "D":
        return bytes([0xFF, utc.day, utc.month, utc.year - 2000, utc.hour, utc.minute, utc.second,
                      local.day, local.month, local.year - 2000, local.hour, local.minute, local.second, 0xFE])
    if kind == "A":
        return local.strftime("%m-%d-%y  %j:%H:%M:%S\r\n").encode()
    if kind == "0":
        return local.strftime("   %j %H:%M:%S  TZ=00\r\n").encode()
    flags = 0x10 if kind == "tc-locked" else 0x00
    payload = [local.microsecond // 100000, local.second, local.minute, local.hour, 0, 0,
               local.day, local.month, local.year - 2000, 0, 0, 0, 0, flags | 0x01, 0]
    return bytes([0xFF] + payload + [0xFE])


def print_received(fd):
    while True:
        data = os.read(fd, 1)
        if not data:
            return
        print("received 0x%02x" % data[0], flush=True)


def main():
    if len(sys.argv) < 2 or sys.argv[1] not in ("D", "A", "0", "tc-locked", "tc-unlocked"):
        sys.exit(__doc__)
    kind = sys.argv[1]
    port = sys.argv[2] if len(sys.argv) > 2 else "/dev/ttyUSB9"
    device_end = "/tmp/IxteNo-device-%d" % os.getpid()
    socat = subprocess.Popen(["socat", "pty,raw,echo=0,link=" + port, "pty,raw,echo=0,link=" + device_end])
    try:
        while not (os.path.exists(port) and os.path.exists(device_end)):
            time.sleep(0.05)
        fd = os.open(device_end, os.O_RDWR | os.O_NOCTTY)
        threading.Thread(target=print_received, args=(fd,), daemon=True).start()
        print("%s on %s" % (kind, port), flush=True)
        while True:
            time.sleep(1 - time.time() % 1)
            os.write(fd, frame(kind))
    except KeyboardInterrupt:
        pass
    finally:
        socat.terminate()


if __name__ == "__main__":
    main()
