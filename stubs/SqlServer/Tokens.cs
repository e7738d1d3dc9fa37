// Stand-in for SQL Server: the TDS tokens it writes to SqlClient (MS-TDS 2.2.7), with results
// typed as SQL Server types them: integers as int (bigint only when a value needs it), decimal,
// float, datetime, and text as nvarchar(max).
using System.Globalization;
using System.Numerics;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn;

sealed class Tokens
{
    enum Kind { Int, BigInt, Bit, Real, Float, Decimal, DateTime, NVarChar, VarBinary }

    // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, case-insensitive, sort id 52.
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
    readonly MemoryStream _buffer = new MemoryStream();
    readonly BinaryWriter _out;

    public Tokens() { _out = new BinaryWriter(_buffer); }

    public byte[] ToArray() { _out.Flush(); return _buffer.ToArray(); }

    public void Append(Tokens other) { _out.Write(other.ToArray()); }

    public static byte[] BVarChar(string text)
    {
        return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
    }

    public static byte[] BVarByte(byte[] data)
    {
        return new[] { (byte)data.Length }.Concat(data).ToArray();
    }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        _out.Write((byte)0xE3);
        _out.Write((ushort)(1 + newValue.Length + oldValue.Length));
        _out.Write(type);
        _out.Write(newValue);
        _out.Write(oldValue);
    }

    public void LoginAck()
    {
        byte[] name = BVarChar("Microsoft SQL Server");
        _out.Write((byte)0xAD);
        _out.Write((ushort)(1 + 4 + name.Length + 4));
        _out.Write((byte)1);
        _out.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
        _out.Write(name);
        _out.Write(new byte[] { 14, 0, 0x0C, 0x1C });
    }

    public void Done(byte token, ushort status, ushort command, long rows)
    {
        _out.Write(token);
        _out.Write(status);
        _out.Write(command);
        _out.Write(rows);
    }

    public void ReturnStatus(int value)
    {
        _out.Write((byte)0x79);
        _out.Write(value);
    }

    public void Error(int number, string message, byte severity = 16)
    {
        byte[] text = Encoding.Unicode.GetBytes(message);
        // The server name is fixed, the procedure is empty and the line number written last is
        // always 1. SQL Server reports its own name, the procedure and the failing line.
        byte[] server = BVarChar("WSImport"), procedure = BVarChar("");
        _out.Write((byte)0xAA);
        _out.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + procedure.Length + 4));
        _out.Write(number);
        _out.Write((byte)1);
        _out.Write(severity);
        _out.Write((ushort)message.Length);
        _out.Write(text);
        _out.Write(server);
        _out.Write(procedure);
        _out.Write(1);
    }

    /// <summary>Writes COLMETADATA and a ROW for each row; returns the row count.</summary>
    public async Task<int> ResultSetAsync(MySqlDataReader reader)
    {
        List<object[]> rows = new List<object[]>();
        while (await reader.ReadAsync())
        {
            object[] row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        var schema = await reader.GetColumnSchemaAsync();
        Kind[] kinds = new Kind[reader.FieldCount];
        _out.Write((byte)0x81);
        _out.Write((ushort)kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            kinds[i] = KindOf(reader.GetFieldType(i), rows.Select(r => r[i]));
            byte precision = (byte)Math.Min(schema[i].NumericPrecision ?? 38, 38), scale = (byte)(schema[i].NumericScale ?? 0);
            _out.Write(0);              // user type
            // Every column is flagged nullable, whatever its definition. SQL Server reports each
            // column's real nullability.
            _out.Write((ushort)0x0001); // nullable
            switch (kinds[i])
            {
                case Kind.Int: _out.Write(new byte[] { 0x26, 4 }); break;
                case Kind.BigInt: _out.Write(new byte[] { 0x26, 8 }); break;
                case Kind.Bit: _out.Write(new byte[] { 0x68, 1 }); break;
                case Kind.Real: _out.Write(new byte[] { 0x6D, 4 }); break;
                case Kind.Float: _out.Write(new byte[] { 0x6D, 8 }); break;
                case Kind.Decimal: _out.Write(new byte[] { 0x6A, 17, precision, scale }); break;
                // MariaDB date, datetime and timestamp columns all come back as datetime with its
                // 1/300-second steps. SQL Server would send a date column as date.
                case Kind.DateTime: _out.Write(new byte[] { 0x6F, 8 }); break;
                case Kind.VarBinary: _out.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                default: _out.Write(new byte[] { 0xE7, 0xFF, 0xFF }); _out.Write(Collation); break;
            }
            _out.Write(BVarChar(reader.GetName(i)));
        }
        foreach (object[] row in rows)
        {
            _out.Write((byte)0xD1);
            for (int i = 0; i < kinds.Length; i++)
                WriteValue(kinds[i], row[i], (byte)(schema[i].NumericScale ?? 0));
        }
        return rows.Count;
    }

    static Kind KindOf(Type type, IEnumerable<object> values)
    {
        if (type == typeof(bool)) return Kind.Bit;
        if (type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int))
            return Kind.Int;
        // Because the choice rests on the rows returned, the same query can give int for one
        // result and bigint for another. SQL Server types a column by its definition alone.
        if (type == typeof(uint) || type == typeof(long) || type == typeof(ulong))
            return values.All(v => v is DBNull || (Convert.ToDecimal(v) >= int.MinValue && Convert.ToDecimal(v) <= int.MaxValue)) ? Kind.Int : Kind.BigInt;
        if (type == typeof(float)) return Kind.Real;
        if (type == typeof(double)) return Kind.Float;
        if (type == typeof(decimal)) return Kind.Decimal;
        if (type == typeof(DateTime)) return Kind.DateTime;
        if (type == typeof(byte[])) return Kind.VarBinary;
        // TIME and GUID values, among others, reach nvarchar(max) here, where SQL Server has types
        // of their own.
        return Kind.NVarChar;
    }

    void WriteValue(Kind kind, object value, byte scale)
    {
        bool isNull = value == null || value is DBNull;
        switch (kind)
        {
            case Kind.Int: WriteFixed(isNull, 4, () => _out.Write(Convert.ToInt32(value))); break;
            case Kind.BigInt: WriteFixed(isNull, 8, () => _out.Write(Convert.ToInt64(value))); break;
            case Kind.Bit: WriteFixed(isNull, 1, () => _out.Write((byte)(Convert.ToBoolean(value) ? 1 : 0))); break;
            case Kind.Real: WriteFixed(isNull, 4, () => _out.Write(Convert.ToSingle(value))); break;
            case Kind.Float: WriteFixed(isNull, 8, () => _out.Write(Convert.ToDouble(value))); break;
            case Kind.DateTime:
                WriteFixed(isNull, 8, () =>
                {
                    DateTime at = (DateTime)value;
                    _out.Write((at.Date - SqlEpoch).Days);
                    _out.Write((uint)Math.Round(at.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                });
                break;
            case Kind.Decimal:
                WriteFixed(isNull, 17, () =>
                {
                    decimal number = (decimal)value;
                    BigInteger magnitude = BigInteger.Parse(Math.Abs(number).ToString("F" + scale, CultureInfo.InvariantCulture).Replace(".", ""));
                    byte[] bytes = new byte[16];
                    byte[] raw = magnitude.ToByteArray();
                    Array.Copy(raw, bytes, Math.Min(raw.Length, 16));
                    _out.Write((byte)(number < 0 ? 0 : 1));
                    _out.Write(bytes);
                });
                break;
            case Kind.VarBinary: WritePlp(isNull ? null : (byte[])value); break;
            default:
                WritePlp(isNull ? null : Encoding.Unicode.GetBytes(value is DateTimeOffset || value is TimeSpan || value is IFormattable
                    ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString()));
                break;
        }
    }

    void WriteFixed(bool isNull, byte length, Action write)
    {
        _out.Write(isNull ? (byte)0 : length);
        if (!isNull)
            write();
    }

    void WritePlp(byte[] data)
    {
        if (data == null)
        {
            _out.Write(ulong.MaxValue);
            return;
        }
        _out.Write((ulong)data.Length);
        if (data.Length > 0)
        {
            _out.Write(data.Length);
            _out.Write(data);
        }
        _out.Write(0);
    }
}
