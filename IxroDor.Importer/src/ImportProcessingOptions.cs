/*
 * Holds the importer's processing choices and its CSV parsing settings in one mutable object whose
 * defaults come from field initializers. The delimiter and quote setters check their input and
 * throw on unsupported characters, while every other setter accepts any value. Clone builds a
 * fresh instance and copies each option through CopyTo, and ToString renders a readable multi-line
 * summary of the settings.
 */
using System;
using System.Text;

using LumenWorks.Framework.IO.Csv;

namespace IxroDor.Importer
{
    /** <summary>
     * 
     * ImportProcessingOptions 
     * 
     * Centralized class for managing processing options.
     * 
     * </summary> */
    public class ImportProcessingOptions
    {
        #region Private Member Variables

        // Main options
        private bool _processFileForPersons = true;
        /// <summary>
        /// Persons and companies processing are independent flags; nothing here stops both being
        /// true or both false.
        /// </summary>
        private bool _processFileForCompanies = false;
        /// <summary>
        /// The four field-handling actions have no initializer, so each starts at its enum's zero
        /// value.
        /// </summary>
        private MaxLenExceededAction _onMaxLenExceeded;
        private InvalidNumberAction _onInvalidNumber;
        private InvalidDateTimeAction _onInvalidDateTime;
        private KeyWordNotInDictAction _onKeyWordNotFound;

        private bool _createNewCompaniesForNewPersonsWhenPossible = true;
        private bool _linkExistingCompaniesToNewPersons = true;
        /// <summary>
        /// Duplicate-check modes are plain strings with no validation here; both default to
        /// "Never".
        /// </summary>
        private string _companyDupCheckWhen = "Never";
        private string _personsDupCheckWhen = "Never";

        private bool _writeSkippedRowsToFile = true;

        // CSV Format Options
        private int _csvBufferSize = 4096				   ;
        private char _csvDelimiter = ','                   ;
        private char _csvQuote = '\"'                      ;
        /// <summary>
        /// The escape character equals the quote character by default, so an embedded quote is
        /// written as a doubled quote inside a quoted field.
        /// </summary>
        private char _csvEscape = '\"'                     ;
        private char _csvComment = ';'                     ;
        private bool _csvHasHeaders = true                 ;
        private bool _csvTrimSpaces = false                ;
        private bool _csvSupportsMultiline = true          ;
        private bool _csvSkipEmptyLines = true             ;
        /// <summary>
        /// By default a malformed CSV line throws; the CSV library's other ParseErrorAction values
        /// can be chosen instead.
        /// </summary>
        private ParseErrorAction _csvParseErrorAction = ParseErrorAction.ThrowException;
        /// <summary>
        /// No initializer, so this starts at MissingFieldAction's zero value.
        /// </summary>
        private MissingFieldAction _csvMissingFieldAction;

        #endregion

        // Options used to process records

        #region Public Properties

        public bool ProcessFileForPersons { get => _processFileForPersons; set => _processFileForPersons = value; }
        public bool ProcessFileForCompanies { get => _processFileForCompanies; set => _processFileForCompanies = value; }
        public string PersonsDupCheckWhen { get => _personsDupCheckWhen; set => _personsDupCheckWhen = value; }
        public string CompanyDupCheckWhen { get => _companyDupCheckWhen; set => _companyDupCheckWhen = value; }
        public bool LinkExistingCompaniesToNewPersons { get => _linkExistingCompaniesToNewPersons; set => _linkExistingCompaniesToNewPersons = value; }
        public bool CreateNewCompaniesForNewPersonsWhenPossible { get => _createNewCompaniesForNewPersonsWhenPossible; set => _createNewCompaniesForNewPersonsWhenPossible = value; }

        public bool WriteSkippedRowsToFile { get => _writeSkippedRowsToFile; set => _writeSkippedRowsToFile = value; }

        // Params that affect processing record field handling behaviors
        public MaxLenExceededAction OnMaxLenExceeded { get => _onMaxLenExceeded; set => _onMaxLenExceeded = value; }
        public InvalidNumberAction OnInvalidNumber { get => _onInvalidNumber; set => _onInvalidNumber = value; }
        public InvalidDateTimeAction OnInvalidDateTime { get => _onInvalidDateTime; set => _onInvalidDateTime = value; }
        public KeyWordNotInDictAction OnKeyWordNotFound { get => _onKeyWordNotFound; set => _onKeyWordNotFound = value; }
        public int CsvBufferSize { get => _csvBufferSize; set => _csvBufferSize = value; }

        /// <summary>
        /// Only comma and tab are accepted; any other character throws before the field is
        /// assigned, so a failed set keeps the previous delimiter.
        /// </summary>
        public char CsvDelimiter
        {
            get { return _csvDelimiter; }
            set
            {
                if (value != ',' && value != '\t')
                {
                    throw new Exception(String.Format("Invalid CSV Field Delimiter \"{0}\"!\r\n\r\nOnly comma and tab characters are supported.", value));
                }
                _csvDelimiter = value;
            }
        }
        /// <summary>
        /// Only a single or a double quote is accepted; anything else throws and the old value
        /// stays.
        /// </summary>
        public char CsvQuote { 
            get => _csvQuote;
            set {
                if (value != '\'' && value != '\"')
                {
                    throw new Exception(
                        String.Format("Invalid Quote for Field Wrapper \"{0}\"!\r\n\r\nOnly Single and Double Quotes are supported.", value));
                }
                _csvQuote = value;
            }
        }
        /// <summary>
        /// The escape and comment characters are not checked and can be set to any character.
        /// </summary>
        public char CsvEscape { get => _csvEscape; set => _csvEscape = value; }
        public char CsvComment { get => _csvComment; set => _csvComment = value; }
        public bool CsvHasHeaders { get => _csvHasHeaders; set => _csvHasHeaders = value; }
        public bool CsvTrimSpaces { get => _csvTrimSpaces; set => _csvTrimSpaces = value; }
        public bool CsvSupportsMultiline { get => _csvSupportsMultiline; set => _csvSupportsMultiline = value; }
        public bool CsvSkipEmptyLines { get => _csvSkipEmptyLines; set => _csvSkipEmptyLines = value; }
        public ParseErrorAction CsvParseErrorAction { get => _csvParseErrorAction; set => _csvParseErrorAction = value; }
        public MissingFieldAction CsvMissingFieldAction { get => _csvMissingFieldAction; set => _csvMissingFieldAction = value; }

        #endregion

        #region Public Methods
        /// <summary>
        /// The copy shares nothing with the original, because every option is a value type or an
        /// immutable string.
        /// </summary>
        public ImportProcessingOptions Clone()
        {
            ImportProcessingOptions rhs = new ImportProcessingOptions();
            CopyTo(ref rhs);
            return rhs;
        }

        /// <summary>
        /// Assigns through the public setters, so the delimiter and quote checks run again; they
        /// pass, because the source values already passed the same checks. The target must not be
        /// null.
        /// </summary>
        public void CopyTo(ref ImportProcessingOptions target)
        {
            target.ProcessFileForPersons = this.ProcessFileForPersons;
            target.ProcessFileForCompanies = this.ProcessFileForCompanies;

            target.CreateNewCompaniesForNewPersonsWhenPossible = this.CreateNewCompaniesForNewPersonsWhenPossible;
            target.LinkExistingCompaniesToNewPersons = this.LinkExistingCompaniesToNewPersons;
            target.CompanyDupCheckWhen = this.CompanyDupCheckWhen;
            target.PersonsDupCheckWhen = this.PersonsDupCheckWhen;

            target.OnKeyWordNotFound = this.OnKeyWordNotFound;
            target.OnMaxLenExceeded = this.OnMaxLenExceeded;
            target.OnInvalidNumber = this.OnInvalidNumber;
            target.OnInvalidDateTime = this.OnInvalidDateTime;

            target.WriteSkippedRowsToFile = this.WriteSkippedRowsToFile;

            target.CsvBufferSize = this.CsvBufferSize;
            target.CsvDelimiter = this.CsvDelimiter;
            target.CsvQuote = this.CsvQuote;
            target.CsvEscape = this.CsvEscape;
            target.CsvComment = this.CsvComment;
            target.CsvHasHeaders = this.CsvHasHeaders;
            target.CsvTrimSpaces = this.CsvTrimSpaces;
            target.CsvSupportsMultiline = this.CsvSupportsMultiline;
            target.CsvSkipEmptyLines = this.CsvSkipEmptyLines;
            target.CsvParseErrorAction = this.CsvParseErrorAction;
            target.CsvMissingFieldAction = this.CsvMissingFieldAction;
        }
        /// <summary>
        /// Builds a CRLF-separated summary, one option per line, with booleans shown as Yes or No.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(1024);

            str.AppendFormat("IxroDor Processing Options...\r\n");
            str.AppendFormat("Process File for Persons: {0}\r\n", ProcessFileForPersons ? "Yes" : "No");
            str.AppendFormat("Link New Persons to Existing Companies when Possible: {0}\r\n", 
                LinkExistingCompaniesToNewPersons ? "Yes" : "No");
            str.AppendFormat("Create New Companies for New Persons when Possible: {0}\r\n",
                CreateNewCompaniesForNewPersonsWhenPossible ? "Yes" : "No");
            str.AppendFormat("When Duplicates Found for Persons, Insert: {0}\r\n", PersonsDupCheckWhen);
            str.AppendFormat("Process File for Companies: {0}\r\n", ProcessFileForCompanies ? "Yes" : "No");
            str.AppendFormat("When Duplicates Found for Companies, Insert: {0}\r\n", CompanyDupCheckWhen);
            str.AppendFormat("Write Skipped Rows to \"Skipped\" file: {0}\r\n", WriteSkippedRowsToFile ? "Yes" : "No");
            // Enum options are printed by their enum member names.
            str.AppendFormat("When Maximum Length for Strings is Exceeded: {0}\r\n", OnMaxLenExceeded.ToString());

            str.AppendFormat("\r\nCSV Input File Formatting Options...\r\n");
            str.AppendFormat("Input File Buffers Size: {0}\r\n", CsvBufferSize);
            // Relies on the setter rule that the delimiter is comma or tab, so any value other
            // than comma is printed as Tab.
            str.AppendFormat("Input File Field Delimiter Used: {0}\r\n", CsvDelimiter == ',' ? "Comma" : "Tab");
            // By the same rule, any quote other than a double quote must be a single quote.
            str.AppendFormat("Quote Character Wrapping Fields: {0}\r\n", CsvQuote == '\"' ? "Double Quote" : "Single Quote");
            str.AppendFormat("Escape Character for Embedded Quotes: {0}\r\n", CsvEscape.ToString());
            str.AppendFormat("Character Used to Indicate Comment Lines: {0}\r\n", CsvComment.ToString());
            str.AppendFormat("Input File has Headers on First Line: {0}\r\n", CsvHasHeaders ? "Yes" : "No");
            str.AppendFormat("Trim Spaces from Fields: {0}\r\n", CsvTrimSpaces ? "Yes" : "No");
            str.AppendFormat("Multiline Fields Allowed in Input File: {0}\r\n", CsvSupportsMultiline ? "Yes" : "No");
            str.AppendFormat("Skip Empty Lines in Input File: {0}\r\n", CsvSkipEmptyLines ? "Yes" : "No");
            // The CSV section ends with the parse-error and missing-field actions, printed by
            // their enum names.
            str.AppendFormat("On Error Action During File Processing: {0}\r\n", CsvParseErrorAction.ToString());
            str.AppendFormat("Action To Take When a Field is Missing: {0}\r\n", CsvMissingFieldAction.ToString());

            return str.ToString();
        }
        #endregion

        #region Private Helpers
        #endregion
    }
}
