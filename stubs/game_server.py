#!/usr/bin/env python3
"""Stand-in for the game's server: a small HTTP server on 127.0.0.1 that keeps entries, the lobby,
messages and play records in memory and answers ServerClient's calls from them.

Usage: game_server.py [port]   (default 8630, the port src/App.config names)

Every call is a GET of /<command>?<query>; the reply is plain UTF-8 text.
"""
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

lock = threading.Lock()
entries = {}     # id -> dict of the entry's fields
lobby = []       # ids present in the lobby, in joining order
messages = {}    # id -> list of "id,label,rank[,weight]" lines waiting for it
partners = {}    # id -> id of the other side of its match
records = {}     # id -> list of "first,second[,data...]" lines waiting for it
registrations = []


def clean(text):
    """Commas and backslashes separate fields and rows in the replies."""
    return text.replace(",", " ").replace("\\", " ").replace("\n", " ")


def post(target, line):
    messages.setdefault(target, []).append(line)


def handle(command, q):
    me = int(q.get("id", q.get("from", "0")) or 0)
    if command == "entry":
        if me not in entries:
            me = max(entries, default=0) + 1
        entries[me] = {k: clean(v) for k, v in q.items() if k != "id"}
        return str(me)
    if command == "join":
        if me in entries and me not in lobby:
            lobby.append(me)
        return "ok"
    if command == "leave":
        if me in lobby:
            lobby.remove(me)
        return "ok"
    if command == "lobby":
        rows = []
        for i in lobby:
            e = entries[i]
            rows.append(",".join([str(i), "1" if i in partners else "0", e.get("kind", ""), e.get("name", ""),
                                  e.get("place", ""), e.get("number", ""), e.get("note", ""), e.get("message", "")]))
        return "\\".join(rows)
    if command == "message":
        target, rank = int(q.get("to", "0") or 0), int(q.get("rank", "0") or 0)
        label = clean(q.get("label", ""))
        if target == 0:
            for i in lobby:
                if i != me:
                    post(i, "%d,%s,%d" % (me, label, rank))
        elif rank == 2:
            # An accepted challenge makes a match: the challenger plays side 0, the one who
            # accepted side 1, and both are told.
            partners[me], partners[target] = target, me
            post(target, "%d,%s,2,0" % (me, label))
            post(me, "%d,%s,2,1" % (target, clean(entries.get(target, {}).get("name", ""))))
        else:
            post(target, "%d,%s,%d" % (me, label, rank))
        return "ok"
    if command == "messages":
        return "\n".join(messages.pop(me, []))
    if command == "record":
        if me in partners:
            line = ",".join(x for x in [q.get("first", "0"), q.get("second", "0"), q.get("data", "")] if x != "")
            records.setdefault(partners[me], []).append(line)
        return "ok"
    if command == "records":
        return "\n".join(records.pop(me, []))
    if command == "register":
        registrations.append(q)
        return "ok"
    if command == "state":
        return repr({"entries": entries, "lobby": lobby, "partners": partners, "registrations": registrations})
    return None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        with lock:
            reply = handle(url.path.strip("/"), q)
        if reply is None:
            self.send_error(404)
            return
        body = reply.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, fmt, *args):
        sys.stderr.write("game-server: %s\n" % (fmt % args))


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8630
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
