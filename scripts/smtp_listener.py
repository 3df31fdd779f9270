#!/usr/bin/env python3
"""SMTP listener for runs of the notification service: accepts every message and keeps it.

Usage: smtp_listener.py [--host 127.0.0.1] [--port 2525] [--out FOLDER]
Each accepted message is written to FOLDER as <n>.eml (envelope first, as X-Envelope-* lines)
and one line per message is printed. Only the Python standard library is used.
"""
import argparse
import asyncio
import itertools
import os

counter = itertools.count(1)


async def serve(reader, writer, out):
    def reply(line):
        writer.write((line + "\r\n").encode("ascii"))

    sender, recipients = "", []
    reply("220 127.0.0.1 SMTP listener")
    await writer.drain()
    while True:
        raw = await reader.readline()
        if not raw:
            break
        line = raw.decode("ascii", "replace").rstrip("\r\n")
        verb = line[:4].upper()
        if verb == "EHLO":
            reply("250-127.0.0.1")
            reply("250 8BITMIME")
        elif verb == "MAIL":
            sender, recipients = line[10:].strip(), []
            reply("250 ok")
        elif verb == "RCPT":
            recipients.append(line[8:].strip())
            reply("250 ok")
        elif verb == "DATA":
            reply("354 end with <CRLF>.<CRLF>")
            await writer.drain()
            body = []
            while True:
                raw = await reader.readline()
                if not raw or raw.rstrip(b"\r\n") == b".":
                    break
                body.append(raw[1:] if raw.startswith(b"..") else raw)
            n = next(counter)
            with open(os.path.join(out, "%d.eml" % n), "wb") as f:
                f.write(("X-Envelope-From: %s\r\n" % sender).encode())
                for r in recipients:
                    f.write(("X-Envelope-To: %s\r\n" % r).encode())
                f.write(b"".join(body))
            print("message %d from %s to %s" % (n, sender, ", ".join(recipients)), flush=True)
            reply("250 queued")
        elif verb == "QUIT":
            reply("221 bye")
            await writer.drain()
            break
        else:
            reply("250 ok")
        await writer.drain()
    writer.close()


async def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--port", type=int, default=2525)
    parser.add_argument("--out", default="received-mail")
    args = parser.parse_args()
    os.makedirs(args.out, exist_ok=True)
    server = await asyncio.start_server(lambda r, w: serve(r, w, args.out), args.host, args.port)
    print("SMTP listener on %s:%d, mail kept in %s" % (args.host, args.port, args.out), flush=True)
    async with server:
        await server.serve_forever()


if __name__ == "__main__":
    asyncio.run(main())
