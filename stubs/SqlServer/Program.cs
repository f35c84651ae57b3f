// STAND-IN for Microsoft SQL Server, which can't be had on this machine: a small TDS 7.4 listener on
// 127.0.0.1 that takes what the site's System.Data.SqlClient sends (SQL batches, sp_executesql, stored
// procedure RPCs), turns the project's T-SQL into PostgreSQL's dialect and runs it on PostgreSQL through
// Npgsql, answering with typed result sets, rows affected, return values and errors as SQL Server does.
// Usage: SqlServer <port> <npgsql connection string> <schema folder (for the spelling of names)>
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

static class Program
{
    public static string pg;
    public static readonly Dictionary<string, string> Spelling = new();

    static void Main(string[] args)
    {
        pg = args[1];
        foreach (var f in Directory.GetFiles(args[2], "*.sql")) Learn(File.ReadAllText(f), Spelling);
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => { try { using (client) new Session(client.GetStream()).Run(); } catch (Exception e) { Console.WriteLine(e.Message); } }).Start();
        }
    }

    public static void Learn(string text, Dictionary<string, string> into)
    {
        foreach (Match m in Regex.Matches(text, @"[A-Za-z_][A-Za-z0-9_]*")) into[m.Value.ToLowerInvariant()] = m.Value;
    }

    static readonly Dictionary<string, string> Styles = new()
    {
        ["105"] = "DD-MM-YYYY", ["106"] = "DD Mon YYYY", ["113"] = "DD Mon YYYY HH24:MI:SS:MS",
    };

    // The project's T-SQL in PostgreSQL's words: TOP n, CONVERT(varchar, x, style), GETDATE(), ISNULL,
    // + between strings, [names]. String literals are left as they are.
    public static string Translate(string sql)
    {
        var parts = Regex.Split(sql, @"('(?:[^']|'')*')");
        for (int i = 0; i < parts.Length; i += 2)
        {
            var c = parts[i];
            c = Regex.Replace(c, @"\[([^\]]*)\]", "$1");
            c = Regex.Replace(c, @"\bisnull\s*\(", "coalesce(", RegexOptions.IgnoreCase);
            c = Regex.Replace(c, @"\bgetdate\s*\(\s*\)", "localtimestamp(3)", RegexOptions.IgnoreCase);
            if (i > 0) c = Regex.Replace(c, @"^\s*\+", "||");
            if (i < parts.Length - 1) c = Regex.Replace(c, @"\+\s*$", "||");
            parts[i] = c;
        }
        sql = string.Concat(parts);
        var top = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
        // Only a TOP right after the select that opens the text becomes LIMIT. A TOP in a
        // subquery, in a later statement or in UPDATE or DELETE passes through unchanged, though
        // SQL Server accepts all of them.
        if (top.Success) sql = "select " + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " limit " + top.Groups[1].Value;
        Match m;
        while ((m = Regex.Match(sql, @"\bconvert\s*\(\s*n?varchar\s*(\(\s*\d+\s*\))?\s*,", RegexOptions.IgnoreCase)).Success)
        {
            int depth = 0, end = m.Index + m.Length, lastComma = -1;
            for (; ; end++)
            {
                char ch = sql[end];
                if (ch == '\'') end = sql.IndexOf('\'', end + 1);
                else if (ch == '(') depth++;
                else if (ch == ',' && depth == 0) lastComma = end;
                else if (ch == ')' && depth-- == 0) break;
            }
            string expr, style = null;
            if (lastComma < 0) expr = sql.Substring(m.Index + m.Length, end - m.Index - m.Length);
            else { expr = sql.Substring(m.Index + m.Length, lastComma - m.Index - m.Length); style = sql.Substring(lastComma + 1, end - lastComma - 1).Trim(); }
            var with = style != null && Styles.TryGetValue(style, out var f) ? "to_char(" + expr + ", '" + f + "')" : "cast(" + expr + " as varchar)";
            sql = sql.Substring(0, m.Index) + with + sql.Substring(end + 1);
        }
        return sql;
    }
}

class Session
{
    readonly Stream s;
    NpgsqlConnection db;
    readonly MemoryStream o = new();
    public Session(Stream stream) { s = stream; }

    public void Run()
    {
        db = new NpgsqlConnection(Program.pg);
        db.Open();
        using (db)
            while (true)
            {
                var (type, p) = ReadMessage();
                if (type < 0) return;
                o.SetLength(0);
                if (type == 0x12) PreLogin();
                else if (type == 0x10) Login();
                else if (type == 0x01) Batch(Encoding.Unicode.GetString(p, Headers(p), p.Length - Headers(p)));
                else if (type == 0x03) Rpc(p);
                else if (type == 0x06) Done(0xFD, 0x20, 0, 0);
                else Done(0xFD, 0, 0, 0);
                Send();
            }
    }

    (int, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        int type;
        while (true)
        {
            var h = new byte[8];
            if (!Fill(h)) return (-1, null);
            type = h[0];
            var part = new byte[(h[2] << 8 | h[3]) - 8];
            if (!Fill(part)) return (-1, null);
            body.Write(part);
            if ((h[1] & 1) != 0) return (type, body.ToArray());
        }
    }

    bool Fill(byte[] b)
    {
        for (int n = 0, r; n < b.Length; n += r)
            if ((r = s.Read(b, n, b.Length - n)) <= 0) return false;
        return true;
    }

    void Send()
    {
        var all = o.ToArray();
        int pos = 0;
        do
        {
            int n = Math.Min(4088, all.Length - pos);
            bool last = pos + n == all.Length;
            s.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 });
            s.Write(all, pos, n);
            pos += n;
        } while (pos < all.Length);
        s.Flush();
    }

    static int Headers(byte[] p) => BitConverter.ToInt32(p, 0);

    void B(params byte[] b) => o.Write(b);
    void U16(int v) => B((byte)v, (byte)(v >> 8));
    void I32(int v) => o.Write(BitConverter.GetBytes(v));
    void BVar(string v) { B((byte)v.Length); o.Write(Encoding.Unicode.GetBytes(v)); }
    void UsVar(string v) { U16(v.Length); o.Write(Encoding.Unicode.GetBytes(v)); }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported: no TLS), INSTOPT, MARS, then the data
        B(0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF);
        B(15, 0, 7, 0xD0, 0, 0, 2, 0, 0);
    }

    void Login()
    {
        // Every login is accepted. The login packet is never read, and the reply always reports
        // success with the database backoffice, whereas SQL Server checks the credentials and can
        // refuse them.
        Env(1, () => BVar("backoffice"), () => BVar("master"));
        Env(7, () => B(5, 0x09, 0x04, 0xD0, 0x00, 0x34), () => B(0));
        var name = "SQL Server stand-in";
        B(0xAD); U16(1 + 4 + 1 + name.Length * 2 + 4);
        B(1, 0x74, 0, 0, 4); BVar(name); B(15, 0, 7, 0xD0);
        Done(0xFD, 0, 0, 0);
    }

    void Env(byte kind, Action newValue, Action oldValue)
    {
        var start = o.Position;
        B(0xE3, 0, 0, kind); newValue(); oldValue();
        var end = o.Position;
        o.Position = start + 1; U16((int)(end - start - 3)); o.Position = end;
    }

    void Done(byte token, int status, int cmd, long count)
    {
        B(token); U16(status); U16(cmd); o.Write(BitConverter.GetBytes(count));
    }

    void Error(Exception e)
    {
        var msg = e is PostgresException pe ? pe.MessageText : e.Message;
        var start = o.Position;
        // Every failure goes out as error 50000 with severity 16 and state 1, whatever PostgreSQL
        // or Npgsql reported. SQL Server gives each error its own number and severity.
        B(0xAA, 0, 0); I32(50000); B(1, 16); UsVar(msg); BVar("localhost"); BVar(""); I32(1);
        var end = o.Position;
        o.Position = start + 1; U16((int)(end - start - 3)); o.Position = end;
    }

    void Batch(string sql)
    {
        try
        {
            // A batch that begins with SET is answered as done and nothing in it runs. Options
            // such as NOCOUNT or DATEFORMAT therefore change nothing here, while SQL Server
            // applies them.
            if (Regex.IsMatch(sql, @"^\s*set\s", RegexOptions.IgnoreCase)) { Done(0xFD, 0, 0, 0); return; }
            using var cmd = new NpgsqlCommand(Program.Translate(sql), db);
            Results(cmd, 0xFD);
            Done(0xFD, 0, 0, 0);
        }
        catch (Exception e) { Error(e); Done(0xFD, 2, 0, 0); }
    }

    // Writes every result set (or rows-affected count) the command gives, each closed by a done token.
    // A function's lone scalar column (named after it) is its return value, as SQL Server's RETURN.
    int Results(NpgsqlCommand cmd, byte done, string proc = null)
    {
        var spell = new Dictionary<string, string>(Program.Spelling);
        Program.Learn(cmd.CommandText, spell);
        using var r = cmd.ExecuteReader();
        do
        {
            if (r.FieldCount == 0) { Done(done, 0x11, 0xC3, Math.Max(0, r.RecordsAffected)); continue; }
            if (proc != null && r.FieldCount == 1 && r.GetName(0) == proc)
                return r.Read() && r.GetValue(0) is int status ? status : 0;
            var rows = new List<object[]>();
            while (r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); rows.Add(v); }
            B(0x81); U16(r.FieldCount);
            var kinds = new char[r.FieldCount];
            var scales = new int[r.FieldCount];
            for (int i = 0; i < r.FieldCount; i++)
            {
                var t = r.GetFieldType(i);
                I32(0); U16(1);
                if (t == typeof(int) || t == typeof(short)) { kinds[i] = 'i'; B(0x26, 4); }
                else if (t == typeof(long)) { kinds[i] = 'l'; B(0x26, 8); }
                else if (t == typeof(bool)) { kinds[i] = 'b'; B(0x68, 1); }
                else if (t == typeof(double) || t == typeof(float)) { kinds[i] = 'f'; B(0x6D, 8); }
                else if (t == typeof(DateTime) || t == typeof(DateOnly)) { kinds[i] = 'd'; B(0x6F, 8); }
                else if (t == typeof(decimal))
                {
                    kinds[i] = 'm';
                    foreach (var row in rows)
                        if (row[i] is decimal m) scales[i] = Math.Max(scales[i], (decimal.GetBits(m)[3] >> 16) & 0xFF);
                    B(0x6A, 17, 38, (byte)scales[i]);
                }
                else { kinds[i] = 's'; B(0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34); }
                var name = r.GetName(i);
                BVar(spell.TryGetValue(name, out var n) ? n : name);
            }
            foreach (var row in rows)
            {
                B(0xD1);
                for (int i = 0; i < row.Length; i++) Value(kinds[i], scales[i], row[i]);
            }
            Done(done, 0x11, 0xC1, rows.Count);
        } while (r.NextResult());
        return 0;
    }

    void Value(char kind, int scale, object v)
    {
        bool isNull = v is DBNull;
        switch (kind)
        {
            case 'i': if (isNull) B(0); else { B(4); I32(Convert.ToInt32(v)); } break;
            case 'l': if (isNull) B(0); else { B(8); o.Write(BitConverter.GetBytes((long)v)); } break;
            case 'b': if (isNull) B(0); else B(1, (byte)((bool)v ? 1 : 0)); break;
            case 'f': if (isNull) B(0); else { B(8); o.Write(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
            case 'd':
                if (isNull) { B(0); break; }
                var d = v is DateOnly dateOnly ? dateOnly.ToDateTime(TimeOnly.MinValue) : (DateTime)v;
                B(8); I32((int)(d.Date - new DateTime(1900, 1, 1)).TotalDays);
                I32((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                break;
            case 'm':
                if (isNull) { B(0); break; }
                var m = (decimal)v;
                var digits = BigInteger.Parse(Math.Abs(m).ToString("F" + scale).Replace(".", "")).ToByteArray();
                B(17, (byte)(m < 0 ? 0 : 1));
                o.Write(digits.Concat(new byte[16]).Take(16).ToArray());
                break;
            default:
                if (isNull) { o.Write(BitConverter.GetBytes(-1L)); break; }
                var bytes = Encoding.Unicode.GetBytes(v is DateTime dt ? dt.ToString("yyyy-MM-dd HH:mm:ss") : v.ToString());
                o.Write(BitConverter.GetBytes((long)bytes.Length));
                if (bytes.Length > 0) { I32(bytes.Length); o.Write(bytes); }
                I32(0);
                break;
        }
    }

    void Rpc(byte[] p)
    {
        int pos = Headers(p);
        int len = BitConverter.ToUInt16(p, pos); pos += 2;
        string proc;
        // Of the numbered system procedures only 10, sp_executesql, is known. Any other gets the
        // name ?, which later fails as a function call, while SQL Server also runs sp_prepexec and
        // the others.
        if (len == 0xFFFF) { proc = BitConverter.ToUInt16(p, pos) == 10 ? "sp_executesql" : "?"; pos += 2; }
        else { proc = Encoding.Unicode.GetString(p, pos, len * 2); pos += len * 2; }
        pos += 2;
        var names = new List<string>();
        var values = new List<object>();
        while (pos < p.Length && p[pos] != 0xFF && p[pos] != 0x80)
        {
            int nl = p[pos++];
            names.Add(Encoding.Unicode.GetString(p, pos, nl * 2).TrimStart('@')); pos += nl * 2 + 1;
            values.Add(ReadParam(p, ref pos));
        }
        try
        {
            if (proc == "sp_executesql")
            {
                using var cmd = new NpgsqlCommand(Program.Translate((string)values[0]), db);
                for (int i = 2; i < names.Count; i++) cmd.Parameters.Add(Param(names[i], values[i]));
                Results(cmd, 0xFF);
                B(0x79); I32(0);
            }
            else
            {
                proc = Regex.Replace(proc, @"^(\[?dbo\]?\.)|[\[\]]", "").ToLowerInvariant();
                var call = "select * from " + proc + "(" + string.Join(", ", names.Select((n, i) => "\"" + n.ToLowerInvariant() + "\" => @p" + i)) + ")";
                using var cmd = new NpgsqlCommand(call, db);
                for (int i = 0; i < names.Count; i++) cmd.Parameters.Add(Param("p" + i, values[i]));
                int status = Results(cmd, 0xFF, proc);
                B(0x79); I32(status);
            }
            Done(0xFE, 0, 0xE0, 0);
        }
        catch (Exception e) { Error(e); Done(0xFE, 2, 0xE0, 0); }
    }

    static NpgsqlParameter Param(string name, object value)
    {
        // Strings go untyped so that PostgreSQL reads them as the column or argument they meet needs.
        var prm = new NpgsqlParameter(name, value ?? DBNull.Value);
        if (value is string || value == null) prm.NpgsqlDbType = NpgsqlDbType.Unknown;
        else if (value is DateTime) prm.NpgsqlDbType = NpgsqlDbType.Timestamp;
        return prm;
    }

    static object ReadParam(byte[] p, ref int pos)
    {
        byte type = p[pos++];
        switch (type)
        {
            case 0x26: case 0x6F:
                {
                    pos++;
                    int n = p[pos++];
                    var v = new ReadOnlySpan<byte>(p, pos, n); pos += n;
                    if (n == 0) return null;
                    if (type == 0x6F)
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v[4..]) / 0.3));
                    return n == 8 ? BitConverter.ToInt64(v) : n == 4 ? BitConverter.ToInt32(v) : n == 2 ? BitConverter.ToInt16(v) : (object)(int)v[0];
                }
            case 0x6A: case 0x6C:
                {
                    int scale = p[pos + 2]; pos += 3;
                    int n = p[pos++];
                    if (n == 0) return null;
                    var mag = new BigInteger(new ReadOnlySpan<byte>(p, pos + 1, n - 1), isUnsigned: true);
                    var v = decimal.Parse(mag.ToString()) / (decimal)BigInteger.Pow(10, scale);
                    pos += n;
                    return p[pos - n] == 0 ? -v : v;
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                {
                    int max = BitConverter.ToUInt16(p, pos); pos += 7;
                    var enc = type >= 0xE7 ? Encoding.Unicode : Encoding.Latin1;
                    if (max != 0xFFFF)
                    {
                        int n = BitConverter.ToUInt16(p, pos); pos += 2;
                        if (n == 0xFFFF) return null;
                        pos += n;
                        return enc.GetString(p, pos - n, n);
                    }
                    long total = BitConverter.ToInt64(p, pos); pos += 8;
                    if (total == -1) return null;
                    var text = new MemoryStream();
                    for (int n; (n = BitConverter.ToInt32(p, pos)) != 0; pos += n) { pos += 4; text.Write(p, pos, n); }
                    pos += 4;
                    return enc.GetString(text.ToArray());
                }
            // Any other parameter type, such as bit, float or varbinary, ends the connection with
            // this exception, because ReadParam runs before Rpc's try block. SQL Server accepts
            // these types.
            default: throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2"));
        }
    }
}
