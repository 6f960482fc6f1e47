#!/usr/bin/env python3
"""Stand-in for the TelteRex favicon icon server (not the product's code).

CreateFavicon asks http://static.telterex.example/images/external/favicon/<W>x<H>/<host>.png.
This server is run as the HTTP proxy of the machine (http_proxy=http://127.0.0.1:<port>), so the
URL in the code stays: requests for the icon host are answered from a folder (<folder>/<W>x<H>/<host>.png,
else <folder>/<host>.png), and requests for any other host are passed on to that host.

    python3 iconserver.py --port 8099 --folder ./icons
"""
import argparse
import os
import urllib.error
import urllib.parse
import urllib.request
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ICON_HOST = "static.telterex.example"
ICON_PATH = "/images/external/favicon/"


class Handler(BaseHTTPRequestHandler):
    folder = "."

    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        if url.hostname == ICON_HOST:
            self.send_icon(url.path)
        else:
            self.pass_on()

    def send_icon(self, path):
        rest = path[len(ICON_PATH):] if path.startswith(ICON_PATH) else ""
        parts = [p for p in rest.split("/") if p not in ("", ".", "..")]
        names = [os.path.join(self.folder, *parts)] if parts else []
        if len(parts) > 1:
            names.append(os.path.join(self.folder, parts[-1]))
        for name in names:
            if name.endswith(".png") and os.path.isfile(name):
                with open(name, "rb") as f:
                    data = f.read()
                self.send_response(200)
                self.send_header("Content-Type", "image/png")
                self.send_header("Content-Length", str(len(data)))
                self.end_headers()
                self.wfile.write(data)
                return
        self.send_error(404)

    def pass_on(self):
        opener = urllib.request.build_opener(urllib.request.ProxyHandler({}))
        try:
            resp = opener.open(urllib.request.Request(self.path, headers={"User-Agent": self.headers.get("User-Agent", "")}), timeout=10)
            status, body, ctype = resp.status, resp.read(), resp.headers.get("Content-Type", "application/octet-stream")
        except urllib.error.HTTPError as e:
            status, body, ctype = e.code, e.read(), "text/plain"
        except Exception:
            self.send_error(502)
            return
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--port", type=int, default=8099)
    ap.add_argument("--folder", default=".")
    args = ap.parse_args()
    Handler.folder = args.folder
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()


if __name__ == "__main__":
    main()
