#!/usr/bin/python3
"""Stand-in for SQL Server: a small TDS 7.4 server (the protocol that SqlClient speaks over TCP)
that hands each statement to PostgreSQL and sends its results back.

Logins go to PostgreSQL with the same user, password and database; SQL batches and RPC
sp_executesql (nvarchar parameters) run there; EXEC sp_setapprole switches the session to the
role's own PostgreSQL login. No encryption, no MARS, no transactions of the client's own.
Start: /usr/bin/python3 tds_server.py [--port 1433] [--pg-host localhost] [--pg-port 5432]
"""
import argparse
import re
import socketserver
import struct

import psycopg2

PRELOGIN, LOGIN7, SQL_BATCH, RPC, ATTENTION, REPLY = 0x12, 0x10, 0x01, 0x03, 0x06, 0x04
RESET_CONNECTION = 0x08 | 0x10
DONE, DONEPROC = 0xFD, 0xFE
DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x02, 0x10, 0x20
CURCMD = {"SELECT": 0xC1, "INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}
# Latin1_General (LCID 0x0409, sort 52), case-, kana- and width-insensitive: the server's default collation.
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
NVARCHAR, INTN, BITN, FLTN = 0xE7, 0x26, 0x68, 0x6D
PG_INT4, PG_INT8, PG_BOOL, PG_FLOAT = (21, 23), (20,), (16,), (700, 701)
PROC_IDS = {10: "sp_executesql"}
APPROLE = re.compile(r"^\s*(?:EXEC(?:UTE)?\s+)?sp_setapprole\s+(?:@rolename\s*=\s*)?N?'((?:[^']|'')*)'\s*,"
                     r"\s*(?:@password\s*=\s*)?N?'((?:[^']|'')*)'\s*;?\s*$", re.IGNORECASE)
LITERAL_OR_PARAM = re.compile(r"('(?:[^']|'')*')|@(\w+)|%")

settings = None


class SqlError(Exception):
    def __init__(self, number, severity, message):
        super().__init__(message)
        self.number, self.severity = number, severity


def b_varchar(text):
    data = text.encode("utf-16le")
    return bytes([len(data) // 2]) + data


def us_varchar(text):
    data = text.encode("utf-16le")
    return struct.pack("<H", len(data) // 2) + data


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def env_change(kind, new, old=b""):
    return token(0xE3, bytes([kind]) + new + old)


def done(kind=DONE, status=0, curcmd=0, count=0):
    return struct.pack("<BHHQ", kind, status, curcmd, count)


def error(exc):
    body = struct.pack("<iBB", exc.number, 1, exc.severity) + us_varchar(str(exc).strip())
    return token(0xAA, body + b_varchar("BRALATIX") + b_varchar("") + struct.pack("<i", 1))


def plp(data):
    return struct.pack("<QI", len(data), len(data)) + data + struct.pack("<I", 0) if data else struct.pack("<QI", 0, 0)


def column_type(type_code):
    """TYPE_INFO of a PostgreSQL column: ints, bool and floats keep their type, the rest is text."""
    if type_code in PG_INT4 or type_code in PG_INT8:
        return bytes([INTN, 8 if type_code in PG_INT8 else 4])
    if type_code in PG_BOOL:
        return bytes([BITN, 1])
    if type_code in PG_FLOAT:
        return bytes([FLTN, 8])
    return bytes([NVARCHAR]) + struct.pack("<H", 0xFFFF) + COLLATION


def column_value(type_info, value):
    if type_info[0] == NVARCHAR:
        return struct.pack("<Q", 0xFFFFFFFFFFFFFFFF) if value is None else plp(str(value).encode("utf-16le"))
    if value is None:
        return b"\x00"
    if type_info[0] == INTN:
        return bytes([type_info[1]]) + struct.pack("<i" if type_info[1] == 4 else "<q", value)
    if type_info[0] == BITN:
        return b"\x01" + bytes([1 if value else 0])
    return b"\x08" + struct.pack("<d", value)


def to_postgres(sql):
    """T-SQL @name parameters become psycopg2's %(name)s; string literals stay as they are."""
    def replace(match):
        if match.group(1):
            return match.group(1).replace("%", "%%")
        return "%(" + match.group(2).lower() + ")s" if match.group(2) else "%%"
    return LITERAL_OR_PARAM.sub(replace, sql)


class Session(socketserver.BaseRequestHandler):
    def setup(self):
        self.packet_size = 4096
        self.pg = None
        self.login = None

    def finish(self):
        if self.pg is not None:
            self.pg.close()

    def receive(self, count):
        data = b""
        while len(data) < count:
            part = self.request.recv(count - len(data))
            if not part:
                raise ConnectionError("client closed the connection")
            data += part
        return data

    def read_message(self):
        """Joins the packets of one message; gives its type, its first status and its payload."""
        payload, first_status = b"", None
        while True:
            kind, status, length = struct.unpack(">BBH", self.receive(4))
            self.receive(4)
            payload += self.receive(length - 8)
            first_status = status if first_status is None else first_status
            if status & 0x01:
                return kind, first_status, payload

    def send(self, payload):
        """Splits a reply into packets of the negotiated size."""
        size = self.packet_size - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b""]
        for number, chunk in enumerate(chunks, 1):
            status = 0x01 if number == len(chunks) else 0x00
            self.request.sendall(struct.pack(">BBHHBB", REPLY, status, len(chunk) + 8, 0, number % 256, 0) + chunk)

    def handle(self):
        try:
            while True:
                kind, status, payload = self.read_message()
                if kind == PRELOGIN:
                    self.send(self.prelogin())
                elif kind == LOGIN7:
                    reply = self.log_in(payload)
                    self.send(reply)
                    if self.pg is None:
                        return
                elif kind in (SQL_BATCH, RPC):
                    if status & RESET_CONNECTION:
                        self.reset()
                    self.send(self.batch(payload) if kind == SQL_BATCH else self.rpc(payload))
                elif kind == ATTENTION:
                    self.send(done(status=DONE_ATTN))
                else:
                    self.send(error(SqlError(50000, 16, "Request type 0x%02X is not supported by the stand-in" % kind))
                              + done(status=DONE_ERROR))
        except ConnectionError:
            pass

    def prelogin(self):
        # VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off).
        options = [(0x00, bytes([11, 0, 0, 0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
        offset, head, body = 5 * len(options) + 1, b"", b""
        for option, data in options:
            head += struct.pack(">BHH", option, offset + len(body), len(data))
            body += data
        return head + b"\xFF" + body

    def log_in(self, data):
        def field(at):
            offset, length = struct.unpack_from("<HH", data, at)
            return data[offset:offset + 2 * length]

        # The password travels with each byte's nibbles swapped and XORed with 0xA5.
        password = bytes((((b ^ 0xA5) & 0x0F) << 4) | ((b ^ 0xA5) >> 4) for b in field(44)).decode("utf-16le")
        user, database = field(40).decode("utf-16le"), field(68).decode("utf-16le") or "postgres"
        self.packet_size = min(max(struct.unpack_from("<I", data, 8)[0] or 4096, 512), 32767)
        try:
            self.pg = self.connect(user, password, database)
        except psycopg2.Error as exc:
            return error(SqlError(18456, 14, "Login failed for user '%s'. %s" % (user, exc))) + done(status=DONE_ERROR)
        self.login = (user, password, database)
        size = str(self.packet_size).encode("utf-16le")
        login_ack = token(0xAD, b"\x01" + bytes([0x74, 0, 0, 4]) + b_varchar("BralaTix TDS stand-in") + bytes([11, 0, 0, 0]))
        return (env_change(1, b_varchar(database), b_varchar("master"))
                + env_change(7, bytes([len(COLLATION)]) + COLLATION, b"\x00")
                + env_change(4, bytes([len(size) // 2]) + size, b_varchar("4096"))
                + login_ack + done())

    def connect(self, user, password, database):
        connection = psycopg2.connect(host=settings.pg_host, port=settings.pg_port, dbname=database,
                                      user=user, password=password)
        connection.autocommit = True
        connection.set_client_encoding("UTF8")
        return connection

    def reset(self):
        """A pooled connection taken again: back to the login, if an application role was set."""
        if self.pg.info.user != self.login[0]:
            self.pg.close()
            self.pg = self.connect(*self.login)

    def batch(self, payload):
        headers = struct.unpack_from("<I", payload)[0]
        return self.run(payload[headers:].decode("utf-16le"), None, DONE)

    def rpc(self, payload):
        pos = struct.unpack_from("<I", payload)[0]
        length = struct.unpack_from("<H", payload, pos)[0]
        if length == 0xFFFF:
            name = PROC_IDS.get(struct.unpack_from("<H", payload, pos + 2)[0], "")
            pos += 4
        else:
            name = payload[pos + 2:pos + 2 + 2 * length].decode("utf-16le")
            pos += 2 + 2 * length
        pos += 2
        values = []
        try:
            while pos < len(payload):
                length = payload[pos]
                param = payload[pos + 1:pos + 1 + 2 * length].decode("utf-16le").lstrip("@").lower()
                pos += 2 + 2 * length
                value, pos = self.read_value(payload, pos)
                values.append((param, value))
            if name.lower() != "sp_executesql" or len(values) < 1:
                raise SqlError(2812, 16, "Could not find stored procedure '%s'." % name)
            return self.run(values[0][1], dict(values[2:]), DONEPROC)
        except SqlError as exc:
            return error(exc) + done(DONEPROC, DONE_ERROR)

    @staticmethod
    def read_value(payload, pos):
        kind = payload[pos]
        if kind != NVARCHAR:
            raise SqlError(50000, 16, "Parameter type 0x%02X is not supported by the stand-in" % kind)
        max_length = struct.unpack_from("<H", payload, pos + 1)[0]
        pos += 3 + len(COLLATION)
        if max_length != 0xFFFF:
            length = struct.unpack_from("<H", payload, pos)[0]
            if length == 0xFFFF:
                return None, pos + 2
            return payload[pos + 2:pos + 2 + length].decode("utf-16le"), pos + 2 + length
        total = struct.unpack_from("<Q", payload, pos)[0]
        pos += 8
        if total == 0xFFFFFFFFFFFFFFFF:
            return None, pos
        data = b""
        while True:
            chunk = struct.unpack_from("<I", payload, pos)[0]
            data += payload[pos + 4:pos + 4 + chunk]
            pos += 4 + chunk
            if chunk == 0:
                return data.decode("utf-16le"), pos

    def run(self, sql, params, final):
        role = APPROLE.match(sql)
        try:
            if role:
                return self.set_app_role(role.group(1).replace("''", "'"), role.group(2).replace("''", "'"), final)
            with self.pg.cursor() as cursor:
                try:
                    cursor.execute(to_postgres(sql) if params is not None else sql, params)
                except KeyError as exc:
                    raise SqlError(137, 15, "Must declare the scalar variable \"@%s\"." % exc.args[0])
                verb = (cursor.statusmessage or "").split(" ")[0]
                if cursor.description is None:
                    if verb in CURCMD:
                        return done(final, DONE_COUNT, CURCMD[verb], cursor.rowcount)
                    return done(final)
                types = [column_type(column.type_code) for column in cursor.description]
                reply = b"\x81" + struct.pack("<H", len(types))
                for column, type_info in zip(cursor.description, types):
                    reply += struct.pack("<IH", 0, 0x0001) + type_info + b_varchar(column.name)
                rows = cursor.fetchall()
                for row in rows:
                    reply += b"\xD1" + b"".join(column_value(t, v) for t, v in zip(types, row))
                return reply + done(final, DONE_COUNT, CURCMD["SELECT"], len(rows))
        except psycopg2.Error as exc:
            return error(SqlError(50000, 16, exc.pgerror or str(exc))) + done(final, DONE_ERROR)
        except SqlError as exc:
            return error(exc) + done(final, DONE_ERROR)

    def set_app_role(self, role, password, final):
        """The session goes on as the role's own PostgreSQL login, which checks the password."""
        try:
            connection = self.connect(role, password, self.login[2])
        except psycopg2.Error as exc:
            raise SqlError(15281, 16, "Application role '%s' could not be set. %s" % (role, exc))
        self.pg.close()
        self.pg = connection
        return done(final)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    global settings
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--host", default="localhost")
    parser.add_argument("--port", type=int, default=1433)
    parser.add_argument("--pg-host", default="localhost")
    parser.add_argument("--pg-port", type=int, default=5432)
    settings = parser.parse_args()
    with Server((settings.host, settings.port), Session) as server:
        server.serve_forever()


if __name__ == "__main__":
    main()
