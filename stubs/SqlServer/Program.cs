// Stand-in for SQL Server, for running the library on a machine without it: a TDS 7.4 listener
// (default 127.0.0.1:1433) that hands every request to PostgreSQL through Npgsql. It speaks what
// System.Data.SqlClient uses: PRELOGIN (no encryption), LOGIN7, SQL batches, RPC by procedure name
// and sp_executesql, output parameters and return values, transactions. Procedures are PostgreSQL
// functions in schema dbo (db/schema.sql); T-SQL's [bracket] names become quoted lower-case names.
// Usage: SqlServer [port] [PostgreSQL connection string]
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
string pg = args.Length > 1 ? args[1] : "Host=127.0.0.1;Port=5432;Database=sso;Username=sso;Password=sso;Search Path=dbo,public";
// This stub accepts connections on the loopback address only, whereas SQL Server can listen on any
// interface it is configured for.
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port);
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new TdsSession(client, pg).Run());
}

class Param
{
    public string Name;
    public bool Output;
    public object Value;
}

class TdsSession
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly Encoding Ucs2 = Encoding.Unicode;
    const byte DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly NpgsqlConnection db;
    NpgsqlTransaction tran;
    long tranId;
    int packetSize = 4096;
    byte packetId;

    public TdsSession(TcpClient client, string pg)
    {
        this.client = client;
        stream = client.GetStream();
        db = new NpgsqlConnection(pg);
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (type < 0) break;
                // On either reset-connection flag this stub only rolls back the open transaction,
                // even for 0x10, which asks to keep it. SQL Server also resets the session state,
                // and it keeps the transaction in the 0x10 case.
                if ((status & 0x18) != 0 && tran != null) { tran.Rollback(); tran = null; }
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(data); break;
                    case 0x01: Batch(data); break;
                    case 0x03: Rpc(data); break;
                    case 0x0E: TransactionRequest(data); break;
                    // Attention is answered at once with a DONE. Each request here runs to
                    // completion before the next message is read, so nothing is cancelled, unlike
                    // SQL Server.
                    case 0x06: Send(Done(0xFD, DoneAttn, 0)); break;
                    default: throw new InvalidDataException("TDS packet type " + type);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is EndOfStreamException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally
        {
            db.Dispose();
            client.Dispose();
        }
    }

    // ---------------------------------------------------------------- packets
    (int, int, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        int type = -1, status;
        do
        {
            var header = new byte[8];
            if (!ReadFully(header)) return (-1, 0, null);
            type = header[0];
            status = header[1];
            var chunk = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadFully(chunk)) return (-1, 0, null);
            body.Write(chunk);
        } while ((status & 0x01) == 0);
        return (type, status, body.ToArray());
    }

    bool ReadFully(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    void Send(byte[] payload, byte type = 0x04)
    {
        int max = packetSize - 8, offset = 0;
        do
        {
            int len = Math.Min(max, payload.Length - offset);
            bool last = offset + len == payload.Length;
            var header = new byte[] { type, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0x33, packetId++, 0 };
            stream.Write(header);
            stream.Write(payload, offset, len);
            offset += len;
        } while (offset < payload.Length);
        stream.Flush();
    }

    // ---------------------------------------------------------------- login
    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
        var options = new (byte token, byte[] data)[]
        {
            (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }),
            (3, new byte[0]), (4, new byte[] { 0 }),
        };
        // ENCRYPTION is answered with 2, meaning not supported, so the client goes on without TLS.
        // SQL Server normally negotiates TLS, at least for the login packet.
        var ms = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var o in options)
        {
            ms.WriteByte(o.token);
            ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
            ms.WriteByte((byte)(o.data.Length >> 8)); ms.WriteByte((byte)o.data.Length);
            offset += o.data.Length;
        }
        ms.WriteByte(0xFF);
        foreach (var o in options) ms.Write(o.data);
        Send(ms.ToArray());
    }

    /// <summary>
    /// This stub accepts every login. The user name, password and requested database are never
    /// read, the database is always reported as sso, and queries run under the PostgreSQL
    /// connection string given at startup. SQL Server checks the credentials.
    /// </summary>
    void Login(byte[] data)
    {
        int requested = BitConverter.ToInt32(data, 8);
        db.Open();
        var w = new TokenWriter();
        w.EnvChange(1, BVarChar("sso"), BVarChar("master"));
        w.EnvChange(7, BVarByte(Collation), BVarByte(new byte[0]));
        if (requested >= 512 && requested <= 32767) packetSize = requested;
        w.EnvChange(4, BVarChar(packetSize.ToString()), BVarChar("4096"));
        var ack = new MemoryStream();
        ack.WriteByte(1);
        ack.Write(new byte[] { 0x74, 0, 0, 4 });
        ack.Write(BVarChar("Microsoft SQL Server"));
        ack.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        w.Token(0xAD, ack.ToArray());
        w.Raw(Done(0xFD, 0, 0));
        Send(w.ToArray());
    }

    // ---------------------------------------------------------------- requests
    void Batch(byte[] data)
    {
        int pos = BitConverter.ToInt32(data, 0);
        string sql = Ucs2.GetString(data, pos, data.Length - pos);
        var w = new TokenWriter();
        try
        {
            using var cmd = new NpgsqlCommand(Translate(sql), db);
            long count = RunQuery(cmd, w, 0xFD);
            w.Raw(Done(0xFD, count >= 0 ? DoneCount : (byte)0, Math.Max(count, 0)));
        }
        catch (Exception e) when (e is not IOException)
        {
            w.Error(e.Message);
            w.Raw(Done(0xFD, DoneError, 0));
        }
        Send(w.ToArray());
    }

    void Rpc(byte[] data)
    {
        var r = new Reader(data);
        r.Pos = r.Int32();
        var w = new TokenWriter();
        while (r.Pos < data.Length)
        {
            int nameLen = r.UInt16();
            // Of the procedure ids that SQL Server accepts in place of a name, only 10
            // (sp_executesql) is recognised here. Any other id becomes "?" and then fails the
            // lookup.
            string proc = nameLen == 0xFFFF ? (r.UInt16() == 10 ? "sp_executesql" : "?") : r.Ucs2(nameLen);
            r.UInt16();
            var ps = new List<Param>();
            while (r.Pos < data.Length && data[r.Pos] != 0x80 && data[r.Pos] != 0xFF && data[r.Pos] != 0xFE)
            {
                var p = new Param { Name = r.Ucs2(r.Byte()) };
                p.Output = (r.Byte() & 1) != 0;
                p.Value = r.TypedValue();
                ps.Add(p);
            }
            if (r.Pos < data.Length) r.Pos++;
            try
            {
                if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) ExecuteSql(ps, w);
                else ExecuteProcedure(proc, ps, w);
                w.Raw(Done(0xFE, 0, 0));
            }
            catch (Exception e) when (e is not IOException)
            {
                w.Error(e.Message);
                w.Raw(Done(0xFE, DoneError, 0));
            }
        }
        Send(w.ToArray());
    }

    void ExecuteSql(List<Param> ps, TokenWriter w)
    {
        using var cmd = new NpgsqlCommand(Translate((string)ps[0].Value), db);
        foreach (var p in ps.Skip(2)) cmd.Parameters.Add(PgParam(p.Name.TrimStart('@'), p.Value));
        long count = RunQuery(cmd, w, 0xFF);
        if (count >= 0) w.Raw(Done(0xFF, DoneMore | DoneCount, count));
        w.ReturnStatus(0);
    }

    void ExecuteProcedure(string proc, List<Param> ps, TokenWriter w)
    {
        var parts = proc.Replace("[", "").Replace("]", "").ToLowerInvariant().Split('.');
        string schema = parts.Length > 1 ? parts[^2] : "dbo", name = parts[^1];
        bool retset, hasOut;
        string rettype;
        var inputs = new HashSet<string>();
        using (var look = new NpgsqlCommand("select p.proretset, p.prorettype::regtype::text, p.proargnames, p.proargmodes::text[] " +
            "from pg_proc p join pg_namespace n on n.oid = p.pronamespace where n.nspname = @s and p.proname = @n", db))
        {
            look.Parameters.AddWithValue("s", schema);
            look.Parameters.AddWithValue("n", name);
            using var rd = look.ExecuteReader();
            if (!rd.Read()) throw new InvalidOperationException("Could not find stored procedure '" + proc + "'.");
            retset = rd.GetBoolean(0);
            rettype = rd.GetString(1);
            var names = rd.IsDBNull(2) ? new string[0] : (string[])rd.GetValue(2);
            var modes = rd.IsDBNull(3) ? null : (string[])rd.GetValue(3);
            hasOut = modes != null && modes.Any(m => m == "o" || m == "b" || m == "t");
            for (int i = 0; i < names.Length; i++)
                if (modes == null || modes[i] == "i" || modes[i] == "b") inputs.Add(names[i]);
        }
        var args = new List<string>();
        using var cmd = new NpgsqlCommand { Connection = db };
        foreach (var p in ps)
        {
            string arg = p.Name.TrimStart('@').ToLowerInvariant();
            // Parameters with no matching input argument in the function are dropped silently,
            // whereas SQL Server fails the call.
            if (!inputs.Contains(arg)) continue;
            args.Add("\"" + arg + "\" => @p" + args.Count);
            cmd.Parameters.Add(PgParam("p" + (args.Count - 1), p.Value));
        }
        string call = "\"" + schema + "\".\"" + name + "\"(" + string.Join(", ", args) + ")";
        if (retset)
        {
            cmd.CommandText = "select * from " + call;
            RunQuery(cmd, w, 0xFF);
            w.ReturnStatus(0);
        }
        else if (hasOut)
        {
            cmd.CommandText = "select * from " + call;
            var outputs = new Dictionary<string, (object, Type)>(StringComparer.OrdinalIgnoreCase);
            using (var rd = cmd.ExecuteReader())
                if (rd.Read())
                    for (int i = 0; i < rd.FieldCount; i++) outputs[rd.GetName(i)] = (rd.GetValue(i), rd.GetFieldType(i));
            w.ReturnStatus(0);
            for (int i = 0; i < ps.Count; i++)
                if (ps[i].Output)
                {
                    outputs.TryGetValue(ps[i].Name.TrimStart('@'), out var v);
                    w.ReturnValue(i, ps[i].Name, v.Item1, v.Item2 ?? typeof(string));
                }
        }
        else if (rettype == "void")
        {
            cmd.CommandText = "select " + call;
            cmd.ExecuteNonQuery();
            w.ReturnStatus(0);
        }
        else
        {
            cmd.CommandText = "select " + call;
            var v = cmd.ExecuteScalar();
            w.ReturnStatus(v is DBNull || v == null ? 0 : Convert.ToInt32(v));
        }
    }

    /// <summary>
    /// Only begin, commit and rollback are handled, and the isolation level and transaction name in
    /// a begin request are not read. Any other request, such as a savepoint, gets only a DONE,
    /// whereas SQL Server acts on it.
    /// </summary>
    void TransactionRequest(byte[] data)
    {
        int pos = BitConverter.ToInt32(data, 0);
        int request = BitConverter.ToUInt16(data, pos);
        var w = new TokenWriter();
        var id = BitConverter.GetBytes(tranId);
        switch (request)
        {
            case 5: // begin
                tran = db.BeginTransaction();
                id = BitConverter.GetBytes(++tranId);
                w.EnvChange(8, BVarByte(id), BVarByte(new byte[0]));
                break;
            case 7: // commit
                tran?.Commit(); tran = null;
                w.EnvChange(9, BVarByte(new byte[0]), BVarByte(id));
                break;
            case 8: // rollback
                tran?.Rollback(); tran = null;
                w.EnvChange(10, BVarByte(new byte[0]), BVarByte(id));
                break;
        }
        w.Raw(Done(0xFD, 0, 0));
        Send(w.ToArray());
    }

    // Runs cmd, writes every result set (each closed with doneToken); returns rows affected, -1 if none.
    long RunQuery(NpgsqlCommand cmd, TokenWriter w, byte doneToken)
    {
        using var rd = cmd.ExecuteReader();
        do
        {
            if (rd.FieldCount == 0) continue;
            var types = Enumerable.Range(0, rd.FieldCount).Select(rd.GetFieldType).ToArray();
            w.ColMetadata(Enumerable.Range(0, rd.FieldCount).Select(rd.GetName).ToArray(), types);
            long rows = 0;
            while (rd.Read())
            {
                w.Byte(0xD1);
                for (int i = 0; i < types.Length; i++) w.Value(rd.GetValue(i), types[i]);
                rows++;
            }
            w.Raw(Done(doneToken, DoneMore | DoneCount, rows));
        } while (rd.NextResult());
        return rd.RecordsAffected;
    }

    static NpgsqlParameter PgParam(string name, object value)
    {
        switch (value)
        {
            case null: return new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = DBNull.Value };
            case byte[] b: return new NpgsqlParameter(name, NpgsqlDbType.Bytea) { Value = b };
            case DateTime d: return new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF") };
            case bool b: return new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = b ? "true" : "false" };
            default: return new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) };
        }
    }

    // T-SQL spellings that PostgreSQL reads otherwise: [Name] is a quoted lower-case identifier.
    static string Translate(string sql) => Regex.Replace(sql, @"\[([^\]]+)\]", m => "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"");

    static byte[] Done(byte token, int status, long count)
    {
        var b = new byte[13];
        b[0] = token;
        BitConverter.GetBytes((ushort)status).CopyTo(b, 1);
        BitConverter.GetBytes(count).CopyTo(b, 5);
        return b;
    }

    static byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Ucs2.GetBytes(s)).ToArray();
    static byte[] BVarByte(byte[] b) => new[] { (byte)b.Length }.Concat(b).ToArray();

    // ---------------------------------------------------------------- token stream
    class TokenWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        public byte[] ToArray() => ms.ToArray();
        public void Byte(byte b) => ms.WriteByte(b);
        public void Raw(byte[] b) => ms.Write(b);
        void UInt16(int v) { ms.WriteByte((byte)v); ms.WriteByte((byte)(v >> 8)); }
        void Int32(int v) => ms.Write(BitConverter.GetBytes(v));
        void BVarChar(string s) => ms.Write(TdsSession.BVarChar(s));

        public void Token(byte token, byte[] body) { Byte(token); UInt16(body.Length); Raw(body); }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue) =>
            Token(0xE3, new[] { type }.Concat(newValue).Concat(oldValue).ToArray());

        public void Error(string message)
        {
            var body = new MemoryStream();
            body.Write(BitConverter.GetBytes(50000));
            body.WriteByte(1); body.WriteByte(16);
            body.Write(BitConverter.GetBytes((ushort)message.Length)); body.Write(Ucs2.GetBytes(message));
            body.Write(TdsSession.BVarChar("sso"));
            body.WriteByte(0);
            body.Write(BitConverter.GetBytes(1));
            Token(0xAA, body.ToArray());
        }

        public void ReturnStatus(int status) { Byte(0x79); Int32(status); }

        public void ReturnValue(int ordinal, string name, object value, Type type)
        {
            Byte(0xAC); UInt16(ordinal); BVarChar(name); Byte(1); Int32(0); UInt16(1);
            TypeInfo(type);
            Value(value, type);
        }

        public void ColMetadata(string[] names, Type[] types)
        {
            Byte(0x81); UInt16(names.Length);
            for (int i = 0; i < names.Length; i++) { Int32(0); UInt16(1); TypeInfo(types[i]); BVarChar(names[i]); }
        }

        /// <summary>
        /// Float, double and decimal columns are all sent as 8-byte FLT8, so decimals lose any
        /// precision beyond a double's, where SQL Server sends DECIMALN. Every other unlisted type
        /// is sent as nvarchar(4000).
        /// </summary>
        void TypeInfo(Type t)
        {
            if (t == typeof(int)) { Byte(0x26); Byte(4); }
            else if (t == typeof(short)) { Byte(0x26); Byte(2); }
            else if (t == typeof(long)) { Byte(0x26); Byte(8); }
            else if (t == typeof(bool)) { Byte(0x68); Byte(1); }
            else if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) { Byte(0x6D); Byte(8); }
            else if (t == typeof(DateTime)) { Byte(0x6F); Byte(8); }
            else if (t == typeof(byte[])) { Byte(0xA5); UInt16(8000); }
            else { Byte(0xE7); UInt16(8000); Raw(Collation); }
        }

        public void Value(object v, Type t)
        {
            bool isNull = v == null || v is DBNull;
            if (t == typeof(int) || t == typeof(short) || t == typeof(long) || t == typeof(bool) ||
                t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(DateTime))
            {
                if (isNull) { Byte(0); return; }
                byte[] b = v switch
                {
                    int i => BitConverter.GetBytes(i),
                    short s => BitConverter.GetBytes(s),
                    long l => BitConverter.GetBytes(l),
                    bool x => new[] { (byte)(x ? 1 : 0) },
                    DateTime d => DateTimeBytes(d),
                    _ => BitConverter.GetBytes(Convert.ToDouble(v)),
                };
                Byte((byte)b.Length); Raw(b);
                return;
            }
            if (isNull) { UInt16(0xFFFF); return; }
            var bytes = v as byte[] ?? Ucs2.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
            // Longer values are cut to 8000 bytes (4000 UTF-16 characters) with no error, whereas
            // SQL Server sends max-length values whole.
            if (bytes.Length > 8000) bytes = bytes.Take(8000).ToArray();
            UInt16(bytes.Length); Raw(bytes);
        }

        static byte[] DateTimeBytes(DateTime d)
        {
            var since = d - new DateTime(1900, 1, 1);
            int days = (int)Math.Floor(since.TotalDays);
            uint ticks = (uint)Math.Round((since - TimeSpan.FromDays(days)).TotalMilliseconds * 0.3);
            return BitConverter.GetBytes(days).Concat(BitConverter.GetBytes(ticks)).ToArray();
        }
    }

    // ---------------------------------------------------------------- request reader
    class Reader
    {
        readonly byte[] d;
        public int Pos;
        public Reader(byte[] data) { d = data; }
        public byte Byte() => d[Pos++];
        public int UInt16() { int v = BitConverter.ToUInt16(d, Pos); Pos += 2; return v; }
        public int Int32() { int v = BitConverter.ToInt32(d, Pos); Pos += 4; return v; }
        public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return s; }
        byte[] Bytes(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }

        // TYPE_INFO followed by the value; returns the value as a .NET object, null for NULL.
        public object TypedValue()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                {
                    Byte();
                    int len = Byte();
                    return len == 0 ? null : Fixed(type, Bytes(len));
                }
                case 0x30: return Fixed(0x26, Bytes(1));
                case 0x32: return Fixed(0x68, Bytes(1));
                case 0x34: return Fixed(0x26, Bytes(2));
                case 0x38: return Fixed(0x26, Bytes(4));
                case 0x7F: return Fixed(0x26, Bytes(8));
                case 0x3E: return Fixed(0x6D, Bytes(8));
                case 0x3D: return Fixed(0x6F, Bytes(8));
                case 0x6A: case 0x6C:
                {
                    Byte(); Byte(); int scale = Byte();
                    int len = Byte();
                    if (len == 0) return null;
                    var b = Bytes(len);
                    var m = new int[4];
                    for (int i = 0; i < (len - 1) / 4; i++) m[i] = BitConverter.ToInt32(b, 1 + i * 4);
                    return new decimal(m[0], m[1], m[2], b[0] == 0, (byte)scale);
                }
                case 0x28:
                {
                    int len = Byte();
                    return len == 0 ? null : new DateTime(1, 1, 1).AddDays(Bytes(3).Select((x, i) => x << (8 * i)).Sum());
                }
                case 0x2A:
                {
                    int scale = Byte();
                    int len = Byte();
                    if (len == 0) return null;
                    var b = Bytes(len);
                    long time = 0;
                    for (int i = len - 4; i >= 0; i--) time = (time << 8) | b[i];
                    int days = b[len - 3] | (b[len - 2] << 8) | (b[len - 1] << 16);
                    return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale));
                }
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                {
                    int max = UInt16();
                    if (type != 0xA5 && type != 0xAD) Pos += 5;
                    byte[] b;
                    if (max == 0xFFFF)
                    {
                        ulong total = BitConverter.ToUInt64(d, Pos); Pos += 8;
                        if (total == ulong.MaxValue) return null;
                        var ms = new MemoryStream();
                        for (int n; (n = Int32()) != 0;) ms.Write(Bytes(n));
                        b = ms.ToArray();
                    }
                    else
                    {
                        int len = UInt16();
                        if (len == 0xFFFF) return null;
                        b = Bytes(len);
                    }
                    if (type == 0xA5 || type == 0xAD) return b;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
                default: throw new InvalidOperationException("Unsupported TDS type 0x" + type.ToString("X2"));
            }
        }

        static object Fixed(byte type, byte[] b)
        {
            switch (type)
            {
                case 0x26: return b.Length switch { 1 => (object)(int)b[0], 2 => (int)BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
                case 0x68: return b[0] != 0;
                case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                case 0x6E: return b.Length == 4 ? BitConverter.ToInt32(b) / 10000m : (((long)BitConverter.ToInt32(b) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                case 0x24: return new Guid(b);
                default:
                    if (b.Length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
            }
        }
    }
}
