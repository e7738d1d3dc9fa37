// Stand-in for LumenWorks.Framework.IO.Csv, which NuGet does not serve: only the members that
// ImportProcessingOptions and FileImporter call. The parsing is handed on to CsvHelper.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>What a malformed record does; the importer only ever asks for an exception.</summary>
    public enum ParseErrorAction { ThrowException }

    /// <summary>What a record with fewer fields than the headers does: a parse error, or null fields.</summary>
    public enum MissingFieldAction { ParseError, ReplaceByNull }

    public class CsvReader : IDisposable
    {
        private readonly TextReader _reader;
        private readonly CsvParser _parser;
        private readonly bool _hasHeaders;
        private string[] _headers;
        private string[] _record;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, bool trimSpaces, int bufferSize)
        {
            _reader = reader;
            _hasHeaders = hasHeaders;
            Delimiter = delimiter;
            Quote = quote;
            _parser = new CsvParser(reader, new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = delimiter.ToString(),
                Quote = quote,
                Escape = escape,
                Comment = comment,
                AllowComments = true,
                TrimOptions = trimSpaces ? TrimOptions.Trim : TrimOptions.None,
                IgnoreBlankLines = true,
                BufferSize = bufferSize,
            });
        }

        public char Delimiter { get; }
        public char Quote { get; }
        public MissingFieldAction MissingFieldAction { get; set; }
        public bool HasHeaders => _hasHeaders;

        /// <summary>The first row, the header row, read on first use.</summary>
        private string[] Headers
        {
            get
            {
                // The first row is always taken as the header row here, even when hasHeaders is
                // false. With no header row, that first record is therefore never returned by
                // ReadNextRecord. LumenWorks instead keeps it as the first data record and only
                // counts its fields.
                if (_headers == null)
                    _headers = _parser.Read() ? _parser.Record : new string[0];
                return _headers;
            }
        }

        public int FieldCount => Headers.Length;

        public string[] GetFieldHeaders()
        {
            return (string[])Headers.Clone();
        }

        public bool ReadNextRecord()
        {
            int count = FieldCount;
            if (!_parser.Read())
            {
                _record = null;
                return false;
            }
            string[] fields = _parser.Record;
            if (fields.Length > count)
                throw new MalformedCsvException(string.Format("The record at row {0} has {1} fields, more than the {2} expected.", _parser.Row, fields.Length, count));
            if (fields.Length < count)
            {
                if (MissingFieldAction != MissingFieldAction.ReplaceByNull)
                    throw new MalformedCsvException(string.Format("The record at row {0} has {1} fields, fewer than the {2} expected.", _parser.Row, fields.Length, count));
                Array.Resize(ref fields, count);
            }
            _record = fields;
            return true;
        }

        public string this[int field]
        {
            get
            {
                if (_record == null)
                    throw new InvalidOperationException("No current record.");
                return _record[field];
            }
        }

        public void CopyCurrentRecordTo(string[] array)
        {
            if (_record == null)
                throw new InvalidOperationException("No current record.");
            _record.CopyTo(array, 0);
        }

        public void Dispose()
        {
            _parser.Dispose();
            _reader.Dispose();
        }
    }

    public class MalformedCsvException : Exception
    {
        public MalformedCsvException(string message) : base(message) { }
    }
}
