#!/usr/bin/env python3
"""Stand-in for the support mail server, which can't be had: a small SMTP server that accepts
every mail and stores it as an .eml file. Start: python3 smtp_standin.py [port] [folder]
(defaults 2525 and ./mails, on localhost, as App.config's SupportMailHost/SupportMailPort)."""
import itertools
import os
import socketserver
import sys
import time

FOLDER = sys.argv[2] if len(sys.argv) > 2 else "mails"
NUMBERS = itertools.count(1)


class SmtpHandler(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write((text + "\r\n").encode("ascii"))

    def handle(self):
        self.reply("220 localhost SMTP stand-in")
        while True:
            line = self.rfile.readline()
            if not line:
                return
            command = line.decode("ascii", "replace").strip().upper()
            if command.startswith("DATA"):
                self.reply("354 end with <CRLF>.<CRLF>")
                self.store_data()
                self.reply("250 stored")
            elif command.startswith("QUIT"):
                self.reply("221 bye")
                return
            elif command[:4] in ("EHLO", "HELO", "MAIL", "RCPT", "RSET", "NOOP"):
                self.reply("250 OK")
            else:
                self.reply("502 not implemented")

    def store_data(self):
        lines = []
        while True:
            line = self.rfile.readline()
            if not line or line.rstrip(b"\r\n") == b".":
                break
            lines.append(line[1:] if line.startswith(b"..") else line)
        os.makedirs(FOLDER, exist_ok=True)
        name = os.path.join(FOLDER, "%d-%d.eml" % (time.time(), next(NUMBERS)))
        with open(name + ".part", "wb") as mail:
            mail.writelines(lines)
        os.replace(name + ".part", name)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 2525
    with Server(("localhost", port), SmtpHandler) as server:
        print("listening on localhost:%d, mails go to %s" % (port, FOLDER), flush=True)
        server.serve_forever()
