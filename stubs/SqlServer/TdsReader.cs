// Stand-in for SQL Server: reads the typed parameter values of an RPC request (MS-TDS 2.2.5.5,
// TYPE_INFO and TYPE_VARBYTE) into .NET values for MySqlConnector.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsReader
{
    static readonly Encoding Ansi = Encoding.Latin1;
    readonly byte[] _data;
    int _at;

    public TdsReader(byte[] data, int at) { _data = data; _at = at; }

    public bool End => _at >= _data.Length;
    public byte Peek() => _data[_at];
    public byte Byte() => _data[_at++];
    public ushort UInt16() { ushort v = BitConverter.ToUInt16(_data, _at); _at += 2; return v; }
    int Int32() { int v = BitConverter.ToInt32(_data, _at); _at += 4; return v; }
    byte[] Bytes(int count) { byte[] b = new byte[count]; Array.Copy(_data, _at, b, 0, count); _at += count; return b; }
    public string Ucs2(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

    /// <summary>Reads one TYPE_INFO and the value that follows it; SQL NULL comes back as null.</summary>
    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: // INTN
            case 0x68: // BITN
            case 0x6D: // FLTN
            case 0x6E: // MONEYN
            case 0x6F: // DATETIMN
            case 0x24: // GUID
            {
                Byte();
                int length = Byte();
                if (length == 0) return null;
                byte[] v = Bytes(length);
                switch (type)
                {
                    case 0x26: return length switch { 1 => (object)v[0], 2 => BitConverter.ToInt16(v), 4 => BitConverter.ToInt32(v), _ => BitConverter.ToInt64(v) };
                    case 0x68: return v[0] != 0;
                    case 0x6D: return length == 4 ? (object)BitConverter.ToSingle(v) : BitConverter.ToDouble(v);
                    case 0x6E: return (length == 4 ? BitConverter.ToInt32(v) : ((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4)) / 10000m;
                    case 0x24: return new Guid(v);
                    default:
                        return length == 4
                            ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v)).AddMinutes(BitConverter.ToUInt16(v, 2))
                            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v)).AddTicks((long)Math.Round(BitConverter.ToUInt32(v, 4) * TimeSpan.TicksPerSecond / 300.0));
                }
            }
            case 0x6A: // DECIMALN
            case 0x6C: // NUMERICN
            {
                Byte();
                Byte();
                int scale = Byte(), length = Byte();
                if (length == 0) return null;
                bool positive = Byte() == 1;
                // Values with more significant digits than System.Decimal holds throw
                // OverflowException in this cast. SQL Server accepts DECIMAL and NUMERIC
                // parameters of up to 38 digits.
                decimal value = (decimal)new BigInteger(Bytes(length - 1), isUnsigned: true) / (decimal)BigInteger.Pow(10, scale);
                return positive ? value : -value;
            }
            case 0x28: // DATEN
            {
                int length = Byte();
                return length == 0 ? null : (object)new DateTime(1, 1, 1).AddDays(Bytes(3).Select((b, i) => b << (8 * i)).Sum());
            }
            case 0x2A: // DATETIME2N
            {
                int scale = Byte(), length = Byte();
                if (length == 0) return null;
                byte[] v = Bytes(length);
                long time = 0;
                for (int i = length - 4; i >= 0; i--) time = (time << 8) | v[i];
                int days = v[length - 3] | (v[length - 2] << 8) | (v[length - 1] << 16);
                return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale));
            }
            case 0xE7: // NVARCHAR
            case 0xEF: // NCHAR
            case 0xA7: // BIGVARCHAR
            case 0xAF: // BIGCHAR
            case 0xA5: // BIGVARBINARY
            case 0xAD: // BIGBINARY
            {
                int maxLength = UInt16();
                // The collation bytes are skipped, so BIGVARCHAR and BIGCHAR text is always
                // decoded as Latin-1. SQL Server decodes it with the code page its collation
                // names.
                if (type != 0xA5 && type != 0xAD) Bytes(5); // collation
                byte[] v = maxLength == 0xFFFF ? Plp() : Short();
                if (v == null) return null;
                return type == 0xA5 || type == 0xAD ? v : type == 0xA7 || type == 0xAF ? Ansi.GetString(v) : Encoding.Unicode.GetString(v);
            }
            case 0x63: // NTEXT
            case 0x23: // TEXT
            case 0x22: // IMAGE
            {
                Int32();
                if (type != 0x22) Bytes(5);
                int length = Int32();
                if (length < 0) return null;
                byte[] v = Bytes(length);
                return type == 0x22 ? v : type == 0x23 ? Ansi.GetString(v) : Encoding.Unicode.GetString(v);
            }
            default:
                // TIME, DATETIMEOFFSET, XML, SQL_VARIANT and other types not listed above end
                // here, though SQL Server accepts them. Being no MySqlException, this closes the
                // connection.
                throw new NotSupportedException($"TDS parameter type 0x{type:X2} is not supported.");
        }
    }

    byte[] Short()
    {
        int length = UInt16();
        return length == 0xFFFF ? null : Bytes(length);
    }

    byte[] Plp()
    {
        ulong total = BitConverter.ToUInt64(_data, _at);
        _at += 8;
        if (total == ulong.MaxValue) return null;
        MemoryStream value = new MemoryStream();
        for (int chunk = Int32(); chunk != 0; chunk = Int32())
            value.Write(Bytes(chunk));
        return value.ToArray();
    }
}
