// Stand-in for SQL Server: one client connection. It speaks the server side of TDS 7.4 (MS-TDS)
// as far as SqlClient needs it (PRELOGIN without encryption, LOGIN7, SQL batches, sp_executesql
// RPCs, transaction-manager requests, attention and the reset-connection flag) and hands each
// statement to MariaDB, returning results with the types SQL Server would give them.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SqlServerStandIn;

sealed class TdsSession
{
    const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, TransactionManager = 0x0E, Attention = 0x06;
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    const byte TokenDone = 0xFD, TokenDoneProc = 0xFE, TokenDoneInProc = 0xFF;
    static readonly Encoding Ucs2 = Encoding.Unicode;

    readonly Stream _stream;
    readonly Dictionary<string, HashSet<string>> _dateColumns = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
    MySqlConnection _db;
    MySqlTransaction _transaction;
    long _transactionId;
    int _packetSize = 4096;
    byte _packetId;

    public TdsSession(Stream stream) { _stream = stream; }

    public async Task RunAsync()
    {
        try
        {
            while (true)
            {
                (byte type, byte status, byte[] data) = await ReadMessageAsync();
                Tokens reply = new Tokens();
                if ((status & 0x08) != 0)
                    await ResetAsync(reply);
                switch (type)
                {
                    case PreLogin: await SendAsync(PreLoginResponse()); break;
                    case Login7:
                        if (!await LoginAsync(data, reply)) { await SendAsync(reply.ToArray()); return; }
                        break;
                    case SqlBatch:
                        int text = SkipHeaders(data);
                        await ExecuteAsync(Ucs2.GetString(data, text, data.Length - text), new List<(string, object)>(), false, reply);
                        break;
                    case Rpc: await RpcAsync(data, reply); break;
                    case TransactionManager: await TransactionAsync(data, reply); break;
                    // Each request is run and answered before the next message is read, so an
                    // attention never cancels anything here as it would on SQL Server. It only
                    // gets its acknowledging DONE.
                    case Attention: reply.Done(TokenDone, DoneAttention, 0, 0); break;
                    // Bulk load and any other message type SQL Server accepts but not listed above
                    // get this error.
                    default: reply.Error(50000, $"TDS message type {type} is not supported."); reply.Done(TokenDone, DoneError, 0, 0); break;
                }
                if (type != PreLogin)
                    await SendAsync(reply.ToArray());
            }
        }
        finally
        {
            _db?.Dispose();
        }
    }

    // ---------------------------------------------------------------- packets

    async Task<(byte, byte, byte[])> ReadMessageAsync()
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        byte type = 0, status = 0, first = 0xFF;
        do
        {
            await _stream.ReadExactlyAsync(header);
            type = header[0];
            status = header[1];
            if (first == 0xFF)
                first = status;
            byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
            await _stream.ReadExactlyAsync(payload);
            message.Write(payload);
        } while ((status & 0x01) == 0);
        return (type, first, message.ToArray());
    }

    async Task SendAsync(byte[] payload)
    {
        int chunk = _packetSize - 8, offset = 0;
        do
        {
            int length = Math.Min(chunk, payload.Length - offset);
            byte[] packet = new byte[length + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + length >= payload.Length ? 0x01 : 0x00);
            packet[2] = (byte)((length + 8) >> 8);
            packet[3] = (byte)(length + 8);
            packet[6] = ++_packetId;
            Array.Copy(payload, offset, packet, 8, length);
            await _stream.WriteAsync(packet);
            offset += length;
        } while (offset < payload.Length);
        await _stream.FlushAsync();
    }

    static int SkipHeaders(byte[] data)
    {
        // ALL_HEADERS (TDS 7.2+) starts with its own total length.
        int total = data.Length >= 4 ? BitConverter.ToInt32(data, 0) : 0;
        return total >= 4 && total <= data.Length ? total : 0;
    }

    // ---------------------------------------------------------------- login

    static byte[] PreLoginResponse()
    {
        // Options VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, then their data.
        byte[][] values = { new byte[] { 14, 0, 0x0C, 0x1C, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        MemoryStream response = new MemoryStream();
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            response.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length });
            offset += values[i].Length;
        }
        response.WriteByte(0xFF);
        foreach (byte[] value in values)
            response.Write(value);
        return response.ToArray();
    }

    async Task<bool> LoginAsync(byte[] data, Tokens reply)
    {
        string Field(int at, bool password = false)
        {
            int offset = BitConverter.ToUInt16(data, at), length = BitConverter.ToUInt16(data, at + 2) * 2;
            byte[] text = new byte[length];
            Array.Copy(data, offset, text, 0, length);
            if (password)
                for (int i = 0; i < text.Length; i++)
                {
                    byte b = (byte)(text[i] ^ 0xA5);
                    text[i] = (byte)((b << 4) | (b >> 4));
                }
            return Ucs2.GetString(text);
        }
        int requestedPacketSize = BitConverter.ToInt32(data, 8);
        // Only the user, password and database of LOGIN7 are read. A login asking for Windows
        // authentication gets no SSPI exchange, as SQL Server would run, and goes to MariaDB with
        // these fields as they are.
        string user = Field(40), password = Field(44, true), database = Field(68);
        MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
        {
            Server = Environment.GetEnvironmentVariable("MARIADB_HOST") ?? "localhost",
            Port = uint.Parse(Environment.GetEnvironmentVariable("MARIADB_PORT") ?? "3306"),
            UserID = user,
            Password = password,
            Database = database,
            AllowUserVariables = true,
            ConvertZeroDateTime = true,
            TreatTinyAsBoolean = false,
            Pooling = false,
        };
        try
        {
            _db = new MySqlConnection(builder.ConnectionString);
            await _db.OpenAsync();
            // T-SQL string literals take no backslash escapes.
            await new MySqlCommand("SET SESSION sql_mode = CONCAT(@@sql_mode, ',NO_BACKSLASH_ESCAPES')", _db).ExecuteNonQueryAsync();
        }
        catch (MySqlException ex)
        {
            reply.Error(18456, $"Login failed for user '{user}'. {ex.Message}", 14);
            reply.Done(TokenDone, DoneError, 0, 0);
            return false;
        }
        if (requestedPacketSize >= 512 && requestedPacketSize <= 32767)
            _packetSize = requestedPacketSize;
        reply.EnvChange(1, Tokens.BVarChar(database), Tokens.BVarChar("master"));
        reply.EnvChange(7, Tokens.BVarByte(Tokens.Collation), Tokens.BVarByte(new byte[0]));
        reply.EnvChange(4, Tokens.BVarChar(_packetSize.ToString()), Tokens.BVarChar("4096"));
        reply.LoginAck();
        reply.Done(TokenDone, 0, 0, 0);
        return true;
    }

    async Task ResetAsync(Tokens reply)
    {
        // sp_reset_connection: a pooled connection comes back with no transaction open.
        if (_transaction != null)
        {
            await _transaction.RollbackAsync();
            _transaction = null;
        }
        // Only an open transaction is undone. Session settings and user variables on the MariaDB
        // connection survive, whereas SQL Server's reset clears the session state.
        reply.EnvChange(18, Tokens.BVarByte(new byte[0]), Tokens.BVarByte(new byte[0]));
    }

    // ---------------------------------------------------------------- transactions

    async Task TransactionAsync(byte[] data, Tokens reply)
    {
        int requestType = BitConverter.ToUInt16(data, SkipHeaders(data));
        byte[] descriptor = BitConverter.GetBytes(_transactionId);
        // TM_SAVE_XACT and other request types fall through to a plain DONE without doing
        // anything. The isolation level and transaction name sent with a begin are ignored, though
        // SQL Server acts on them.
        switch (requestType)
        {
            case 5: // TM_BEGIN_XACT
                _transaction = await _db.BeginTransactionAsync();
                descriptor = BitConverter.GetBytes(++_transactionId);
                reply.EnvChange(8, Tokens.BVarByte(descriptor), Tokens.BVarByte(new byte[0]));
                break;
            case 7: // TM_COMMIT_XACT
            case 8: // TM_ROLLBACK_XACT
                if (_transaction == null)
                {
                    reply.Error(3902, "The COMMIT TRANSACTION or ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    reply.Done(TokenDone, DoneError, 0, 0);
                    return;
                }
                if (requestType == 7)
                    await _transaction.CommitAsync();
                else
                    await _transaction.RollbackAsync();
                _transaction = null;
                reply.EnvChange((byte)(requestType == 7 ? 9 : 10), Tokens.BVarByte(new byte[0]), Tokens.BVarByte(descriptor));
                break;
        }
        reply.Done(TokenDone, 0, 0, 0);
    }

    // ---------------------------------------------------------------- RPC (sp_executesql)

    async Task RpcAsync(byte[] data, Tokens reply)
    {
        TdsReader reader = new TdsReader(data, SkipHeaders(data));
        int nameLength = reader.UInt16();
        // Of the procedures SQL Server knows by number, only sp_executesql (10) is recognised.
        // sp_prepare, sp_execute and the rest come out as "?" and get error 2812 below.
        string procedure = nameLength == 0xFFFF ? (reader.UInt16() == 10 ? "sp_executesql" : "?") : reader.Ucs2(nameLength);
        reader.UInt16(); // option flags
        List<(string Name, object Value)> parameters = new List<(string, object)>();
        // Reading stops at the first batch separator, so only the first RPC in a request is run,
        // where SQL Server runs each.
        while (!reader.End && reader.Peek() != 0x80 && reader.Peek() != 0xFF)
        {
            string name = reader.Ucs2(reader.Byte());
            // The flags are dropped, so output parameters get no RETURNVALUE token back as they
            // would from SQL Server.
            reader.Byte(); // status flags
            parameters.Add((name, reader.TypedValue()));
        }
        if (!string.Equals(procedure, "sp_executesql", StringComparison.OrdinalIgnoreCase) || parameters.Count == 0)
        {
            reply.Error(2812, $"Could not find stored procedure '{procedure}'.");
            reply.Done(TokenDone, DoneError, 0, 0);
            return;
        }
        await ExecuteAsync((string)parameters[0].Value, parameters.Skip(2).ToList(), true, reply);
    }

    // ---------------------------------------------------------------- statements

    static readonly Regex InformationSchemaColumns = new Regex(@"\bINFORMATION_SCHEMA\.COLUMNS\b", RegexOptions.IgnoreCase);
    static readonly Regex ParameterSum = new Regex(@"(@\w+)\s*\+\s*(@\w+)");
    static readonly Regex InsertValues = new Regex(@"^\s*INSERT\s+INTO\s+(\w+)\s*\(([^)]*)\)\s*VALUES\s*\(([^)]*)\)", RegexOptions.IgnoreCase);

    /// <summary>Makes MariaDB read the T-SQL as SQL Server would, where the two differ.</summary>
    static string Translate(string sql, List<(string Name, object Value)> parameters)
    {
        // SQL Server lists the columns of the connected database only.
        sql = InformationSchemaColumns.Replace(sql, "(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE()) AS COLUMNS");
        // "+" on two strings concatenates in T-SQL.
        return ParameterSum.Replace(sql, m =>
            IsString(parameters, m.Groups[1].Value) && IsString(parameters, m.Groups[2].Value)
                ? $"CONCAT({m.Groups[1].Value},{m.Groups[2].Value})" : m.Value);
    }

    static bool IsString(List<(string Name, object Value)> parameters, string name)
    {
        return parameters.Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.Value is string);
    }

    /// <summary>
    /// Text inserted into a date column is stored as the date SQL Server (us_english) reads from it:
    /// month/day/year, year-month-day or month names. Text that is no date is passed on unchanged.
    /// </summary>
    async Task ReadDateTextAsync(string sql, List<(string Name, object Value)> parameters)
    {
        Match insert = InsertValues.Match(sql);
        if (!insert.Success || !parameters.Any(p => p.Value is string))
            return;
        string table = insert.Groups[1].Value;
        if (!_dateColumns.TryGetValue(table, out HashSet<string> dates))
        {
            dates = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using MySqlCommand command = new MySqlCommand("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @table AND DATA_TYPE IN ('date', 'datetime', 'timestamp')", _db, _transaction);
            command.Parameters.AddWithValue("@table", table);
            using (MySqlDataReader reader = await command.ExecuteReaderAsync())
                while (await reader.ReadAsync())
                    dates.Add(reader.GetString(0));
            _dateColumns[table] = dates;
        }
        string[] columns = insert.Groups[2].Value.Split(','), values = insert.Groups[3].Value.Split(',');
        for (int i = 0; i < columns.Length && i < values.Length; i++)
        {
            int p = parameters.FindIndex(x => string.Equals(x.Name, values[i].Trim(), StringComparison.OrdinalIgnoreCase));
            if (p >= 0 && dates.Contains(columns[i].Trim()) && parameters[p].Value is string text &&
                DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime date))
                parameters[p] = (parameters[p].Name, date);
        }
    }

    async Task ExecuteAsync(string sql, List<(string Name, object Value)> parameters, bool rpc, Tokens reply)
    {
        byte done = rpc ? TokenDoneInProc : TokenDone;
        Tokens results = new Tokens();
        try
        {
            await ReadDateTextAsync(sql, parameters);
            using MySqlCommand command = new MySqlCommand(Translate(sql, parameters), _db, _transaction);
            foreach ((string name, object value) in parameters)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            using MySqlDataReader reader = await command.ExecuteReaderAsync();
            int affectedSoFar = 0;
            do
            {
                if (reader.FieldCount > 0)
                {
                    int rows = await results.ResultSetAsync(reader);
                    // The DONE command is always SELECT (0xC1) or INSERT (0xC3), whatever the
                    // statement was. SQL Server names the actual statement, such as UPDATE or
                    // DELETE.
                    results.Done(done, DoneMore | DoneCount, 0xC1, rows);
                }
                else
                {
                    int affected = Math.Max(reader.RecordsAffected, 0);
                    results.Done(done, DoneMore | DoneCount, 0xC3, affected - affectedSoFar);
                    affectedSoFar = affected;
                }
            } while (await reader.NextResultAsync());
        }
        catch (MySqlException ex)
        {
            results = new Tokens();
            // Error numbers are MariaDB's plus 50000, not SQL Server's own. Only MySqlException
            // becomes an error token; any other exception closes the connection.
            results.Error(50000 + ex.Number, ex.Message);
            results.Done(done, DoneError | DoneMore, 0, 0);
        }
        reply.Append(results);
        if (rpc)
        {
            // The return status is always 0, even after an error.
            reply.ReturnStatus(0);
            reply.Done(TokenDoneProc, 0, 0xE0, 0);
        }
        else
            reply.Done(TokenDone, 0, 0, 0);
    }
}
