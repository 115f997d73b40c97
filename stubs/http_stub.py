#!/usr/bin/env python3
"""Stand-in for the outside HTTP services the library calls (SMS gateways,
partner project list and document host, FCM); local testing only.

Usage: python3 stubs/http_stub.py PORT   (binds 127.0.0.1)
"""
import json
import os
import sys
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
DOCS = os.path.join(HERE, "documents")
PROJECTS = os.path.join(HERE, "data", "get_project_list.json")
FCM_KEY = os.environ.get("FCM_KEY", "stub-fcm-key")
LOCK = threading.Lock()
STORE = {"sms": [], "fcm": []}


def record(kind, rec):
    with LOCK:
        STORE[kind].append(rec)


class Handler(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def send(self, code, body=b"", ctype="application/json", head=False):
        if not isinstance(body, bytes):
            body = json.dumps(body).encode()
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if not head:
            self.wfile.write(body)

    def do_HEAD(self):
        self.do_GET(head=True)

    def do_GET(self, head=False):
        url = urlsplit(self.path)
        path = url.path
        if path == "/partner-api/get_project_list.json":
            with open(PROJECTS, "rb") as f:
                return self.send(200, f.read(), head=head)
        if path.startswith("/Documents/"):
            file = os.path.join(DOCS, unquote(path[len("/Documents/"):]))
            if not os.path.isfile(file):
                return self.send(404, {"error": "not found"}, head=head)
            with open(file, "rb") as f:
                return self.send(200, f.read(), "application/octet-stream", head)
        if head:
            return self.send(404, {"error": "not found"}, head=True)
        if path == "/V2/http-api.php":
            q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
            key, number = q.get("apikey", ""), q.get("number", "").strip()
            if not key or not number:
                return self.send(400, {"status": "ERROR", "message": "apikey and number are required"})
            mid = uuid.uuid4().hex
            record("sms", {"gateway": "domestic", "apikey": key, "senderid": q.get("senderid", ""),
                           "number": number, "message": q.get("message", ""), "id": mid})
            return self.send(200, {"status": "OK", "data": [{"id": mid, "mobile": number}],
                                   "message": "message submitted"})
        parts = path.split("/")
        if len(parts) == 8 and parts[1:3] == ["API", "V1"] and parts[4] == "SMS":
            key, number, otp, template = (unquote(p) for p in parts[3:4] + parts[5:8])
            number = number.strip()
            if not key or not number:
                return self.send(400, {"Status": "Error", "Details": "key and number are required"})
            q = parse_qs(url.query, keep_blank_values=True)
            mid = uuid.uuid4().hex
            record("sms", {"gateway": "international", "key": key, "number": number, "otp": otp,
                           "template": template, "var1": q.get("var1", [""])[0], "id": mid})
            return self.send(200, {"Status": "Success", "Details": mid})
        if path in ("/sms/messages", "/fcm/messages"):
            with LOCK:
                return self.send(200, list(STORE[path.split("/")[1]]))
        self.send(404, {"error": "not found"})

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(length) if length else b""
        if urlsplit(self.path).path != "/fcm/send":
            return self.send(404, {"error": "not found"})
        if self.headers.get("Authorization", "").strip() != "key=" + FCM_KEY:
            return self.send(401, {"error": "unauthorized"})
        try:
            msg = (json.loads(raw or b"{}") or {}).get("message") or {}
        except (ValueError, AttributeError):
            return self.send(400, {"error": "invalid json"})
        note = msg.get("notification") or {}
        token = msg.get("token") or ""
        rec = {"token": token, "title": note.get("title"), "body": note.get("body")}
        if not token:
            record("fcm", dict(rec, error="InvalidRegistration"))
            return self.send(200, {"success": 0, "failure": 1,
                                   "results": [{"error": "InvalidRegistration"}]})
        mid = uuid.uuid4().hex
        record("fcm", dict(rec, id=mid))
        self.send(200, {"success": 1, "failure": 0,
                        "results": [{"message_id": mid}]})


def main():
    if len(sys.argv) != 2:
        sys.exit("usage: http_stub.py PORT")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
