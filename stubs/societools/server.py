# Stand-in for https://societools.com/snapchat-map-downloader, the page that
# src/SnapchatDownloader/Downloader.cs drives; that site can't be reached here.
# It serves HTTPS on 127.0.0.1:8443 with a throw-away self-signed certificate.
import html
import os
import re
import ssl
import subprocess
import tempfile
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs

PAGE = "/snapchat-map-downloader"
SNAP_ID = re.compile(r"^(?:https?://)?map\.snapchat\.com/(?:[^?#]*/)?snap/([^/?#]+)")
FORM = f'<form method="post" action="{PAGE}"><input name="snapmap_url"><button type="submit">Next</button></form>'


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path != PAGE:
            return self.send_error(404)
        self.reply(FORM)

    def do_POST(self):
        if self.path != PAGE:
            return self.send_error(404)
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        url = parse_qs(body).get("snapmap_url", [""])[0].strip()
        match = SNAP_ID.match(url)
        if not match:
            return self.reply("<p>Please enter a valid Snap Map URL.</p>" + FORM)
        href = html.escape(f"https://{self.headers['Host']}/media/{match.group(1)}.mp4")
        self.reply(f'<a href="{href}" target="_blank">View Media in Fullsize in New Tab</a>')

    def reply(self, content):
        data = f"<!DOCTYPE html><html><body>{content}</body></html>".encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    folder = tempfile.mkdtemp()
    cert, key = os.path.join(folder, "cert.pem"), os.path.join(folder, "key.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "1",
                    "-subj", "/CN=societools.com", "-keyout", key, "-out", cert],
                   check=True, capture_output=True)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    server = HTTPServer(("127.0.0.1", 8443), Handler)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    print("listening on https://127.0.0.1:8443", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
