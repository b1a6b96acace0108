#!/usr/bin/env python3
# Stand-in for the test dashboard server that `wordReport <log.txt> dashboard` posts its batches to;
# the real dashboard can't be had here. It accepts a POST of JSON holding "batch_executions",
# appends each batch to FILE as one JSON line, and answers with how many batches FILE holds.
# Run: python3 stubs/dashboard/dashboard.py PORT FILE   (listens on 127.0.0.1:PORT)
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Dashboard(BaseHTTPRequestHandler):
    def do_POST(self):
        try:
            if not self.headers.get("Content-Type", "").startswith("application/json"):
                raise ValueError("not JSON")
            batches = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))))["batch_executions"]
            if not isinstance(batches, list):
                raise ValueError("batch_executions is not a list")
        except (ValueError, KeyError, TypeError) as error:
            return self.answer(400, {"error": "expected JSON with batch_executions: %s" % error})
        with open(FILE, "a") as store:
            for batch in batches:
                store.write(json.dumps(batch) + "\n")
        with open(FILE) as store:
            self.answer(201, {"batches": sum(1 for line in store if line.strip())})

    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    FILE = sys.argv[2]
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Dashboard).serve_forever()
