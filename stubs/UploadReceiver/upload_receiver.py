#!/usr/bin/env python3
"""Stands in for the maker's call-home server (the telemetry report that 060's TelemetryReporter
posts to CallHomeURL) and its log-collector server (the archive the troubleshooter puts to the Url
of productConfig.xml's Upload): takes every POST or PUT and keeps its body.

Usage: upload_receiver.py [--host 127.0.0.1] [--port 8790] [--out FOLDER]
Each upload is written to FOLDER as <time>-<n>-<last part of its path>, holding exactly the body
that was sent; the answer is 200 naming that file, and one line per upload is printed. Only the
Python standard library is used.
"""
import argparse
import itertools
import os
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

counter = itertools.count(1)


class Receiver(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # answers Expect: 100-continue
    out = "uploads"

    def receive(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        name = os.path.basename(unquote(urlsplit(self.path).path).rstrip("/")) or "upload"
        name = "%s-%d-%s" % (time.strftime("%Y%m%d-%H%M%S"), next(counter), name)
        with open(os.path.join(self.out, name), "wb") as f:
            f.write(body)
        print("%s %s: %d bytes kept as %s" % (self.command, self.path, len(body), name), flush=True)
        answer = ("stored %s, %d bytes\n" % (name, len(body))).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(answer)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(answer)

    do_POST = do_PUT = receive


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--port", type=int, default=8790)
    parser.add_argument("--out", default="uploads")
    args = parser.parse_args()
    os.makedirs(args.out, exist_ok=True)
    Receiver.out = args.out
    server = ThreadingHTTPServer((args.host, args.port), Receiver)
    print("Upload receiver on %s:%d, uploads kept in %s" % (args.host, args.port, args.out), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
