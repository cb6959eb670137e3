# Stand-in for the update server (http://updates.example/UPDATE/<name>), which can't be had here.
# Serves the files of FOLDER on 127.0.0.1:PORT; UPDATE reaches it through http_proxy=http://127.0.0.1:PORT.
# Usage: python3 stubs/update_server.py FOLDER PORT
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlparse

FOLDER, PORT = sys.argv[1], int(sys.argv[2])


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        # through a proxy the request line holds the whole URL: take its path
        path = unquote(urlparse(self.path).path)
        name = path[len("/UPDATE/"):] if path.startswith("/UPDATE/") else ""
        file = os.path.join(FOLDER, name)
        if not name or not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
