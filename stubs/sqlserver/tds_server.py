# Stand-in for SQL Server, not the real server: speaks just enough TDS for System.Data.SqlClient
# to log in (any user id and password) and run the repository's statements, which go to SQLite.
# Usage: python3 tds_server.py PORT SCHEMA.sql
import datetime
import re
import socketserver
import sqlite3
import struct
import sys
import threading

PACKET_SIZE = 4096
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS
TYPES = {"int": 0x26, "integer": 0x26, "datetime": 0x6F, "nvarchar": 0xE7}
IDENTITY = re.compile(r"\s*SET\s+@(\w+)\s*=\s*@@IDENTITY\s*$", re.I)
EPOCH = datetime.datetime(1900, 1, 1)

database = sqlite3.connect(":memory:", check_same_thread=False, isolation_level=None)
lock = threading.Lock()
column_types = {}


def to_sqlite(sql):
    """Maps the T-SQL forms that the schema and the repository use."""
    sql = re.sub(r"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", sql, flags=re.I)
    sql = re.sub(r"\(max\)", "", sql, flags=re.I)
    return re.sub(r"GETDATE\(\)", "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", sql, flags=re.I)


def apply_schema(path):
    with open(path, encoding="utf-8") as script:
        for batch in re.split(r"^\s*GO\s*$", script.read(), flags=re.M | re.I):
            if batch.strip():
                database.execute(to_sqlite(batch))
    for (table,) in database.execute("SELECT name FROM sqlite_master WHERE type = 'table'").fetchall():
        for column in database.execute("PRAGMA table_info(%s)" % table).fetchall():
            column_types[column[1]] = TYPES[re.match(r"[a-z]+", column[2].lower()).group()]


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def done(kind, status, count):
    return bytes([kind]) + struct.pack("<HHQ", status, 0, count)


def type_info(kind):
    if kind == 0xE7:
        return bytes([kind]) + struct.pack("<H", 8000) + COLLATION
    return bytes([kind, 8 if kind == 0x6F else 4])


def value(kind, item):
    if kind == 0xE7:
        if item is None:
            return b"\xff\xff"
        data = str(item).encode("utf-16-le")
        return struct.pack("<H", len(data)) + data
    if item is None:
        return b"\x00"
    if kind == 0x6F:
        moment = datetime.datetime.fromisoformat(item) - EPOCH
        ticks = round((moment.seconds + moment.microseconds / 1e6) * 300)
        return b"\x08" + struct.pack("<iI", moment.days, ticks)
    return b"\x04" + struct.pack("<i", item)


class Reader:
    def __init__(self, data):
        self.data, self.at = data, 0

    def take(self, size):
        self.at += size
        return self.data[self.at - size:self.at]

    def unpack(self, form):
        return struct.unpack(form, self.take(struct.calcsize(form)))[0]

    def text(self, chars):
        return self.take(chars * 2).decode("utf-16-le")

    def skip_headers(self):
        self.take(self.unpack("<I") - 4)

    def parameter(self):
        """Returns the name, whether it is an output, and the value of one RPC parameter."""
        name = self.text(self.unpack("<B")).lstrip("@")
        output = self.unpack("<B") & 1
        kind = self.unpack("<B")
        if kind == 0xE7:
            size = self.unpack("<H")
            self.take(5)
            if size == 0xFFFF:
                return name, output, self.plp()
            length = self.unpack("<H")
            return name, output, None if length == 0xFFFF else self.text(length // 2)
        if kind == 0x26:
            self.take(1)
            data = self.take(self.unpack("<B"))
            return name, output, int.from_bytes(data, "little", signed=True) if data else None
        raise ValueError("parameter type 0x%02X is not handled" % kind)

    def plp(self):
        if self.unpack("<Q") == 0xFFFFFFFFFFFFFFFF:
            return None
        data = b""
        while True:
            chunk = self.unpack("<I")
            if not chunk:
                return data.decode("utf-16-le")
            data += self.take(chunk)


def run(sql, parameters, done_kind):
    """Runs one statement; returns the result tokens and the identity that it produced."""
    match = IDENTITY.search(sql)
    if match:
        sql = sql[:match.start()]
    with lock:
        cursor = database.execute(to_sqlite(sql), parameters)
        rows = cursor.fetchall()
        identity = cursor.lastrowid
    if cursor.description is None:
        return done(done_kind, 0x10, max(cursor.rowcount, 0)), match and (match.group(1), identity)
    names = [column[0] for column in cursor.description]
    kinds = [column_types[name] for name in names]
    result = bytes([0x81]) + struct.pack("<H", len(names))
    for name, kind in zip(names, kinds):
        result += struct.pack("<IH", 0, 0x09) + type_info(kind) + b_varchar(name)
    for row in rows:
        result += b"\xd1" + b"".join(value(kind, item) for kind, item in zip(kinds, row))
    return result + done(done_kind, 0x10, len(rows)), None


class Connection(socketserver.BaseRequestHandler):
    def handle(self):
        while True:
            kind, message = self.receive()
            if kind is None:
                return
            try:
                reply = self.answer(kind, message)
            except (sqlite3.Error, ValueError) as error:
                message = str(error)
                reply = token(0xAA, struct.pack("<iBB", 50000, 1, 16) + us_varchar(message)
                              + b_varchar("stand-in") + b_varchar("") + struct.pack("<i", 1))
                reply += done(0xFD, 0x02, 0)
            self.send(reply)

    def receive(self):
        message, kind = b"", None
        while True:
            header = self.exactly(8)
            if header is None:
                return None, None
            kind, status, length = struct.unpack(">BBH", header[:4])
            message += self.exactly(length - 8)
            if status & 1:
                return kind, message

    def exactly(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, reply):
        room = PACKET_SIZE - 8
        for start in range(0, max(len(reply), 1), room):
            part = reply[start:start + room]
            last = start + room >= len(reply)
            self.request.sendall(struct.pack(">BBHHBB", 4, 1 if last else 0, len(part) + 8, 0, 1, 0) + part)

    def answer(self, kind, message):
        if kind == 0x12:  # PRELOGIN: version, no encryption, instance matched, no MARS
            options = [(0, bytes([14, 0, 0, 0, 0, 0])), (1, b"\x02"), (2, b"\x00"), (4, b"\x00")]
            offset, heads, body = len(options) * 5 + 1, b"", b""
            for option, data in options:
                heads += struct.pack(">BHH", option, offset + len(body), len(data))
                body += data
            return heads + b"\xff" + body
        if kind == 0x10:  # LOGIN7: any login is accepted
            version = message[4:8][::-1]
            ack = token(0xAD, b"\x01" + version + b_varchar("stand-in") + bytes([14, 0, 0, 0]))
            size = str(PACKET_SIZE)
            return (token(0xE3, b"\x01" + b_varchar("Deployment") + b_varchar("master"))
                    + token(0xE3, b"\x07" + bytes([5]) + COLLATION + b"\x00")
                    + token(0xE3, b"\x04" + b_varchar(size) + b_varchar(size))
                    + ack + done(0xFD, 0, 0))
        if kind == 0x06:  # attention
            return done(0xFD, 0x20, 0)
        reader = Reader(message)
        reader.skip_headers()
        if kind == 0x01:  # SQL batch
            return run(reader.text((len(message) - reader.at) // 2), {}, 0xFD)[0]
        if kind == 0x03:  # RPC: sp_executesql
            if reader.unpack("<H") != 0xFFFF or reader.unpack("<H") != 10:
                raise ValueError("only sp_executesql is handled")
            reader.take(2)
            sql = reader.parameter()[2]
            parameters, outputs = {}, []
            if reader.at < len(message):
                reader.parameter()
            while reader.at < len(message):
                name, output, item = reader.parameter()
                parameters[name] = item
                if output:
                    outputs.append((len(parameters) + 1, name))
            result, identity = run(sql, parameters, 0xFF)
            for ordinal, name in outputs:
                item = identity[1] if identity and identity[0].lower() == name.lower() else parameters[name]
                result += (b"\xac" + struct.pack("<H", ordinal) + b_varchar("@" + name) + b"\x01"
                           + struct.pack("<IH", 0, 0x09) + type_info(0x26) + value(0x26, item))
            return result + b"\x79" + struct.pack("<i", 0) + done(0xFE, 0, 0)
        raise ValueError("message type %d is not handled" % kind)


if __name__ == "__main__":
    apply_schema(sys.argv[2])
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Connection) as server:
        server.serve_forever()
