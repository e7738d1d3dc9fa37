/*
 * Imports a delimited text file into the PERSONS and COMPANY tables and their detail tables: email
 * addresses, phone numbers, caller-ID lookup, UDF data, resume text and keywords.
 * ProcessColumnHeaders first maps each header position to a database column or to one of the
 * detail-record lists held in the fields below. Each data row is then copied into _dataValuesArray
 * and passed to ProcessInputRowMain, which checks the name and duplicates, inserts the person and
 * the company, then the detail rows, and commits or rolls back the row's transaction. The column
 * mapping, the current row array, the shared SqlCommand and the per-row and total results are all
 * instance state, so two imports on the same instance would share that state, and the header pass
 * must come before any row work. Skipped rows can be copied to a side file, and the gathered log
 * text is written once when the import ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using LumenWorks.Framework.IO.Csv;
using WSCommon;

namespace IxroDor.Importer
{
    /// <summary>
    /// Class for importing csv files into ixrodor databases.
    /// </summary>
    public class FileImporter
    {
        /// <summary>
        /// PERSONS columns matched by header. Each entry is the same DBColumn object held in
        /// _personsDBTableColumns.ColumnsData, so the InputFileFieldPosition set there during the
        /// header pass is the value row processing reads here.
        /// </summary>
        DBColumnsKeyed _personsInsertColumns = new DBColumnsKeyed();
        /// <summary>
        /// COMPANY columns matched from headers that start with COM. They share their objects with
        /// _companyDBTableColumns.ColumnsData in the same way.
        /// </summary>
        DBColumnsKeyed _companyInsertColumns = new DBColumnsKeyed();
        /// <summary>
        /// Detail-record lists built by ProcessColumnHeaders. Each DBDetailRecord carries a label,
        /// a target table name and the zero-based input column position, and row processing walks
        /// each list in header order.
        /// </summary>
        DBDetailRecords _emailAddressRecords = new DBDetailRecords();
        DBDetailRecords _phonePersonsRecords = new DBDetailRecords();
        DBDetailRecords _phoneCompanyRecords = new DBDetailRecords();
        DBDetailRecords _udfPersonsRecords = new DBDetailRecords();
        DBDetailRecords _udfCompanyRecords = new DBDetailRecords();
        DBDetailRecords _resTextPersonsRecords = new DBDetailRecords();
        DBDetailRecords _perKeyWordRecords = new DBDetailRecords();
        DBDetailRecords _comKeyWordRecords = new DBDetailRecords();
        DBDetailRecords _notesPersonsRecords = new DBDetailRecords();
        DBDetailRecords _notesCompanyRecords = new DBDetailRecords();

        /// <summary>
        /// Keywords gathered for the current row's person from resume text and PERKEY columns.
        /// ProcessInputRowMain clears it before each row's detail work, and SaveKeyWords then
        /// writes it.
        /// </summary>
        DBKeyWordItemCollection _kwPerKeyItemCollectionAll = new DBKeyWordItemCollection();
        /// <summary>
        /// Keywords gathered for the current row's company from COMKEY columns. It is cleared and
        /// saved the same way.
        /// </summary>
        DBKeyWordItemCollection _kwComKeyItemCollectionAll = new DBKeyWordItemCollection();

        UDFDefinitions _udfDefinitions;
        DBTableColumnInfo _personsDBTableColumns;
        DBTableColumnInfo _companyDBTableColumns;

        /// <summary>
        /// Fixed 200-slot output buffers handed, with their lengths, to
        /// WSProcWrapper.GetKWsFromText. The two counts below are filled by reference on each call.
        /// </summary>
        KWResults[] _kwResults = new KWResults[200];
        SynResults[] _synResults = new SynResults[200];
        int _kwResultsCount;
        int _synResultsCount;

        /// <summary>
        /// Controls whether resume text is scanned for keywords. It starts true, and
        /// InitializeBaseInfo turns it off only when the stored setting is exactly "0".
        /// </summary>
        bool _kwWRProcessKWs = true;
        /// <summary>
        /// Set during the header pass when any header is recognised by BroadLookColumns. Such files
        /// later have both person and company processing switched on.
        /// </summary>
        bool _blIsBroadlookFile = false;
        /// <summary>
        /// Zero-based positions of the two temp-ID columns, holding -1 until ProcessColumnHeaders
        /// finds them.
        /// </summary>
        int _blTempIDContactColumnPosition = -1;
        int _blTempIDCompanyColumnPosition = -1;

        string _connectionString = string.Empty;
        /// <summary>
        /// Receives the whole import log in a single write from the finally block of
        /// ImportFileCSVBackground.
        /// </summary>
        WSCommon.WSLogFile _wsProcLog = new WSLogFile(WSMiscConst.WSImporterProcessingLogFileName);
        /// <summary>
        /// Running log text for the rows. Rows append fragments as they go, and ExceptionHandler
        /// appends error messages. ImportFileCSVBackground empties it once the file and headers
        /// have passed their checks.
        /// </summary>
        StringBuilder _msgLogDetail = new StringBuilder(5000);
        /// <summary>
        /// Null on the synchronous ImportFileCSV path, which turns off progress reports and
        /// cancellation checks.
        /// </summary>
        BackgroundWorker _worker;

        /// <summary>
        /// Created on first use in SaveKeyWords and then kept for later rows.
        /// </summary>
        DefaultValuesKeyWordUsage _kwUsageDefaults;
        DefaultValuesPersonFields _personFieldsDefaultValues;
        DefaultValuesCompanyFields _companyFieldsDefaultValues;
        /// <summary>
        /// Reflection handles for the default-value objects. Each property name, upper-cased, is
        /// treated as a column name when the inserts are built.
        /// </summary>
        Type _typePersonFieldsDefaultValues;
        Type _typeCompanyFieldsDefaultValues;
        PropertyInfo[] _propPersonsFieldsDefaults;
        PropertyInfo[] _propCompanyFieldsDefaults;
        /// <summary>
        /// Also acts as a stop flag: a non-empty value after a row makes the row loop break.
        /// ExceptionHandler compares new messages against it, so a message rethrown through several
        /// handlers is logged once.
        /// </summary>
        string _lastErrorMessage = string.Empty;
        /// <summary>
        /// Applied, in seconds, to the shared SqlCommand for every statement of an import.
        /// </summary>
        int _commandTimeout = 20;  // 20 seconds

        /// <summary>
        /// Holds (name, table, value) entries for display, rebuilt from the current row by
        /// GetDataIntoColumnDisplayItems.
        /// </summary>
        ColumnDisplayItems _columnDisplayItems = new ColumnDisplayItems();
        /// <summary>
        /// Results for the row being processed. They are cleared at the start of each row and
        /// merged into _inputTotalResults only when the row's transaction commits.
        /// </summary>
        InputRowResults _inputRowResults = new InputRowResults();
        /// <summary>
        /// Values of the current row by zero-based column position. The array is sized to the field
        /// count and refilled for each row, so every header position indexes it.
        /// </summary>
        string[] _dataValuesArray;
        /// <summary>
        /// Header texts from the CSV reader; positions here line up with _dataValuesArray.
        /// </summary>
        string[] _columnHeaders;
        ImportProcessingOptions _importProcessingOptions = new ImportProcessingOptions();
        /// <summary>
        /// One connection and one reused command per import. Each insert step sets its own
        /// CommandText and clears Parameters before adding its own, because the same command serves
        /// all tables.
        /// </summary>
        SqlConnection _sqlConnection;
        SqlCommand _sqlCommand;
        /// <summary>
        /// The current row's transaction. It is replaced when a row starts its transaction and
        /// disposed when the import ends.
        /// </summary>
        SqlTransaction _sqlTransaction;
        LoginDataStruct _loginInfo;

        /// <summary>
        /// The input file, used to build the skipped-file name and recorded in resume-text rows.
        /// </summary>
        System.IO.FileInfo _fileInfoInput;
        /// <summary>
        /// Set on the first skipped row; null means no skipped-rows file has been created for this
        /// import yet.
        /// </summary>
        System.IO.FileInfo _fileInfoSkipped;
        InputTotalResults _inputTotalResults;
        /// <summary>
        /// Caller-supplied lists aliased here. SqlTransactionCommit appends each committed person
        /// or company ID to them.
        /// </summary>
        List<int> _idsPersonsInserted;
        List<int> _idsCompaniesInserted;
        object[] _reportProgressParameterArray = new object[3];

        /// <summary>
        /// Stores the login and uses its string form as the connection string. It then opens and
        /// closes a connection so that bad credentials fail here rather than partway through an
        /// import. InitializeBaseInfo needs both fields set first. Any error is recorded as the
        /// last error message and rethrown, so a failed construction yields no object.
        /// </summary>
        public FileImporter(LoginDataStruct loginInfo)
        {
            string errLoginMissing = "WSImporter missing database connection credentials!";
            try
            {
                // Initialize working directories
                WSCommon.WSErrLog.InitializeWorkingDirsAndLogFile(WSMiscConst.WSImporterErrorLogFileName);

                _loginInfo = loginInfo;
                _connectionString = _loginInfo.ToString();
                // A login whose string form is null or empty is refused before any connection is
                // tried.
                if (String.IsNullOrEmpty(_connectionString))
                {
                    throw new Exception(errLoginMissing);
                }

                // Open and close connection - to check data creds
                using (SqlConnection conn = new SqlConnection())
                {
                    // The using block closes this test connection straight away; the import opens
                    // its own connection later.
                    conn.ConnectionString = loginInfo.ToString();
                    conn.Open();
                }

                InitializeBaseInfo();
            }
            catch (Exception ex)
            {
                this.SetLastErrorMessage(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Loads everything that depends only on the database: UDF definitions, column metadata for
        /// PERSONS and COMPANY, and the per-user default values for each table. The property arrays
        /// are reflected once here and reused for every inserted row. Failures are logged through
        /// ExceptionHandler and rethrown to the constructor.
        /// </summary>
        private void InitializeBaseInfo()
        {
            try
            {

                _udfDefinitions = new UDFDefinitions(_connectionString);
                _personsDBTableColumns = new DBTableColumnInfo(_connectionString, "PERSONS");
                _companyDBTableColumns = new DBTableColumnInfo(_connectionString, "COMPANY");

                _personFieldsDefaultValues = new DefaultValuesPersonFields(_connectionString, _loginInfo.UserName);
                _companyFieldsDefaultValues = new DefaultValuesCompanyFields(_connectionString, _loginInfo.UserName);

                _typePersonFieldsDefaultValues = _personFieldsDefaultValues.GetType();
                _typeCompanyFieldsDefaultValues = _companyFieldsDefaultValues.GetType();
                // GetProperties returns the public properties of the default-value objects.
                // ProcessInputRowPersons and ProcessInputRowCompany append one insert parameter
                // per property unless the file already supplied that column.
                _propPersonsFieldsDefaults = _typePersonFieldsDefaultValues.GetProperties();
                _propCompanyFieldsDefaults = _typeCompanyFieldsDefaultValues.GetProperties();

                // Check WinRun process-key-words option
                string strWRKWOption1 = SqlHandling.LookupDFLTTableSetting(_connectionString, "DFLTWINRUN", "WRPROCESSKW", _loginInfo.UserName);
                // A null or empty setting leaves the default of true. Any value other than "0",
                // such as "1", also yields true.
                if (!String.IsNullOrEmpty(strWRKWOption1))
                {
                    if (strWRKWOption1 == "0")
                    {
                        _kwWRProcessKWs = false;
                    }
                    else
                    {
                        _kwWRProcessKWs = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ExceptionHandler(ex);
                throw ex;
            }
        }

        // Handlers
    #region -- Error and exception handling

        private void ExceptionHandler(Exception e)
        {
            // Logs an exception's message into _msgLogDetail and records it as the last error.
            // Most methods here catch, call this and rethrow, so one message can reach several
            // handlers; the equality test makes sure it is logged once. Setting the last error
            // also makes the row loop in ImportFileCSVBackground stop after the current row. A
            // failure while logging goes to WSErrLog instead of escaping.
            try
            {
                // Same message handled more than once - log it only once.
                if (_lastErrorMessage == e.Message)
                {
                    return;
                }

                this.SetLastErrorMessage(e.Message);
                // Blank lines before and after the message set it apart from the row fragments in
                // the log.
                _msgLogDetail.AppendFormat("\r\n\r\n{0}\r\n\r\n", e.Message);
            }
            catch (Exception ex)
            {
                WSErrLog.ExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Reports whether the background worker asked to cancel. With no worker it returns false,
        /// so the synchronous path reads until the end of the file or a recorded error.
        /// </summary>
        private bool CancellationPending()
        {
            if (_worker == null)
            {
                return false;
            }

            return _worker.CancellationPending;
        }
        /// <summary>
        /// Appends one already-formatted row to the skipped-rows file. The first call for an import
        /// picks a free file name, creates the file and writes the header line joined by the
        /// delimiter, without quotes; later calls append to it. The file is opened and closed on
        /// every call. For headers LASTNAME and FIRSTNAME with ',' the first line is
        /// LASTNAME,FIRSTNAME. A write failure is logged and rethrown, which ends the import.
        /// </summary>
        void WriteRawDataToSkippedRowFile(string rawData, char delimiter)
        {
            System.IO.TextWriter txtOut = null;
            try
            {
                // When first skipped row, get unique filename and create the file with column headers.
                if (_fileInfoSkipped == null)
                {
                    _fileInfoSkipped = new FileInfo(GetUniqueSkippedFileName());
                    // Header zero seeds the builder. ImportFileCSVBackground has already rejected
                    // header counts of one or less, so the array is not empty here.
                    StringBuilder sbColHeaders = new StringBuilder(_columnHeaders[0], 2048);
                    for (int i = 1; i < _columnHeaders.Length; i++)
                    {
                        sbColHeaders.AppendFormat("{0}{1}", delimiter, _columnHeaders[i]);
                    }
                    // CreateText would overwrite an existing file, but the name came from
                    // GetUniqueSkippedFileName, which returns only names that do not exist yet.
                    txtOut = System.IO.File.CreateText(_fileInfoSkipped.FullName);

                    txtOut.WriteLine(sbColHeaders.ToString());
                }
                else // Row already written to the file - "append"
                {
                    txtOut = System.IO.File.AppendText(_fileInfoSkipped.FullName);
                }

                // Write the raw data
                txtOut.Write(rawData);
                // The row terminator is written explicitly as CRLF.
                txtOut.Write("\r\n");
            }
            catch (Exception ex)
            {
                // A context line is logged before the actual exception so the log shows where the
                // error came from.
                ExceptionHandler(new Exception("Error writing to skipped records file!"));
                ExceptionHandler(ex);
                throw ex;
            }
            finally
            {
                // Close writer/stream
                if (txtOut != null)
                {
                    // Flushing and closing in finally releases the file after each row, even on
                    // failure, before the next call reopens it.
                    txtOut.Flush();
                    #region ExcludeFromCodeCoverage
                    txtOut.Close();
                    #endregion
                }
            }
        }
        /// <summary>
        /// Builds a skipped-rows file name in the input file's folder. For data.csv it tries
        /// data_skipped.csv first, then data_skipped_1.csv, data_skipped_2.csv and so on. nTries
        /// starts at 1 and the loop stops below 999, so numbers 1 to 998 are tried before the
        /// method throws. It requires _fileInfoInput, which ImportFileCSVBackground sets before
        /// reading any rows.
        /// </summary>
        private string GetUniqueSkippedFileName()
        {
            try
            {
                //
                // Number appended to the skipped file name is limited to 999 tries.
                //
                int maxTries = 999;

                if (_fileInfoInput == null)
                {
                    throw new Exception("GetUniqueSkippedFileName called with null Input File Info!");
                }

                int nTries = 1;
                // Get Directory and root filename.
                string fileDir = System.IO.Path.GetDirectoryName(_fileInfoInput.FullName);
                string fileRoot = System.IO.Path.GetFileNameWithoutExtension(_fileInfoInput.FullName);
                // GetExtension applied to the Extension text gives the same extension back, for
                // example ".csv". An input without an extension gives an empty one.
                string fileExt = System.IO.Path.GetExtension(_fileInfoInput.Extension);

                string pathPlusSimpleName =  System.IO.Path.Combine(fileDir, fileRoot + "_skipped" + fileExt);
                if (!System.IO.File.Exists(pathPlusSimpleName))
                {
                    // Simplest, no numbered name - return
                    return pathPlusSimpleName;
                }

                // Need to get unique name
                while (nTries < maxTries)
                {
                    // nTries++ uses the current number and then advances it, so the first numbered
                    // name ends in _skipped_1.
                    string pathPlusDateTimeName = System.IO.Path.Combine(fileDir, string.Format("{0}_skipped_{1}{2}", fileRoot, nTries++, fileExt));
                    if (!System.IO.File.Exists(pathPlusDateTimeName))
                    {
                        // Got valid name - break/return
                        return pathPlusDateTimeName;
                    }
                }


                // Normally, we don't get to this point
                throw new Exception(string.Format("Too many attempts ({0}) to create unigue skipped file!", maxTries));
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        private void SetLastErrorMessage(string errorMessage)
        {
            _lastErrorMessage = errorMessage;
        }
        #endregion // error handling
    #region -- Column/UDF and validation handling
        /// <summary>
        /// Fills _columnDisplayItems with one (name, table, value) entry per mapped column of the
        /// current row. It serves both the first-row preview and the duplicate-person display.
        /// Groups are added in a fixed order: person columns, person notes, emails, person phones,
        /// person UDFs, person keywords and resume text, then the company groups. Each consumed
        /// position is blanked in a copy of the headers, so what remains lists the unmapped
        /// columns, marked as not allowed or not found.
        /// </summary>
        private void GetDataIntoColumnDisplayItems()
        {
            try
            {
                string[] headersNotUsed = new string[_columnHeaders.Length];
                // Working on a copy leaves _columnHeaders untouched for later rows and for the
                // skipped-rows header line.
                _columnHeaders.CopyTo(headersNotUsed, 0);
                _columnDisplayItems.Clear();


                foreach (DBColumn col in _personsInsertColumns)
                {
                    if (col.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(col.Name, col.Table, _dataValuesArray[col.InputFileFieldPosition]));
                        headersNotUsed[col.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _notesPersonsRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        // Notes entries get a "Notes, " prefix, so an unlabelled NOTES column
                        // shows as "Notes, ".
                        _columnDisplayItems.Add(new ColumnDisplayItem("Notes, " + rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _emailAddressRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _phonePersonsRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _udfPersonsRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _perKeyWordRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                // Resume-text entries are created only with real positions, so this loop omits the
                // position test the other groups make.
                foreach (DBDetailRecord rec in _resTextPersonsRecords)
                {
                    // Full long-text field outputs don't make any sense
                    //  Truncate and strip spaces for Wrapped display
                    int maxBytes = 500;
                    int len1 = _dataValuesArray[rec.InputFileFieldPosition].Length;
                    string resTextTruncated = _dataValuesArray[rec.InputFileFieldPosition].Substring(0, maxBytes < len1 ? maxBytes : len1);
                    WSCommon.WSString.TrimAndCompress(ref resTextTruncated);

                    int maxLen = 128;
                    int len2 = resTextTruncated.Length;
                    resTextTruncated = resTextTruncated.Substring(0, maxLen < len2 ? maxLen : len2);

                    _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, resTextTruncated.ToString()));
                    headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                }
                foreach (DBColumn col in _companyInsertColumns)
                {
                    if (col.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(col.Name, col.Table, _dataValuesArray[col.InputFileFieldPosition]));
                        headersNotUsed[col.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _notesCompanyRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem("Notes, " + rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _phoneCompanyRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _udfCompanyRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }
                foreach (DBDetailRecord rec in _comKeyWordRecords)
                {
                    if (rec.InputFileFieldPosition >= 0)
                    {
                        _columnDisplayItems.Add(new ColumnDisplayItem(rec.Label, rec.Table, _dataValuesArray[rec.InputFileFieldPosition]));
                        headersNotUsed[rec.InputFileFieldPosition] = string.Empty;
                    }
                }

                // Add columns that were not found to the list.
                for (int i = 0; i < headersNotUsed.Length; i++)
                {
                    // Headers recognised by BroadLookColumns are left out of the leftover list
                    // even when they were not mapped to a table. Blanked entries are skipped by
                    // the empty test.
                    if ((!String.IsNullOrEmpty(headersNotUsed[i]))
                        && (!BroadLookColumns.IsBroadLookColumn(headersNotUsed[i])))
                    {
                        // Unallowed headers were ignored by ProcessColumnHeaders. They are listed
                        // here so the user sees they will not be imported.
                        if (UnallowedColumns.IsUnallowedColumn(headersNotUsed[i]))
                        {
                            _columnDisplayItems.Add(new ColumnDisplayItem(headersNotUsed[i], WSMiscConst.LabelNotAllowed, _dataValuesArray[i]));
                        }
                        else
                        {
                            _columnDisplayItems.Add(new ColumnDisplayItem(headersNotUsed[i], WSMiscConst.LabelNotFound, _dataValuesArray[i]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Resets all header-mapping state before a new header pass. Positions on the metadata
        /// columns go back to -1 because those DBColumn objects outlive a single file and would
        /// otherwise keep positions from an earlier file.
        /// </summary>
        private void ClearColumnHeaderData()
        {
            try
            {
                _personsInsertColumns.Clear();
                _companyInsertColumns.Clear();
                _emailAddressRecords.Clear();
                _phonePersonsRecords.Clear();
                _phoneCompanyRecords.Clear();
                _udfPersonsRecords.Clear();
                _udfCompanyRecords.Clear();
                _resTextPersonsRecords.Clear();
                _perKeyWordRecords.Clear();
                _comKeyWordRecords.Clear();
                _notesPersonsRecords.Clear();
                _notesCompanyRecords.Clear();

                foreach (DBColumn col in _personsDBTableColumns.ColumnsData)
                {
                    col.InputFileFieldPosition = -1;
                }
                foreach (DBColumn col in _companyDBTableColumns.ColumnsData)
                {
                    col.InputFileFieldPosition = -1;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Maps each header to a target by position and returns the header count, which callers
        /// compare with the CSV field count. The persons tests come first: an exact PERSONS column
        /// name wins unless it is a special-handling column, then the EMAIL, PHONE, UDF, RESTEXT,
        /// PERKEY and NOTES prefixes in that order. Separately, any header starting with COM is
        /// tested again for company targets, so one header can feed both groups. Unallowed headers
        /// are skipped, and headers that match nothing are left unmapped.
        /// </summary>
        private int ProcessColumnHeaders()
        {
            // Vars...
            ClearColumnHeaderData();
            // Holds the last header seen, so an error can name the column before the bad one.
            StringBuilder history = new StringBuilder("Error appears to be in 1st column header");
            int i = -1;

            // constants
            string prefixEmail = "EMAIL";
            string prefixPhone = "PHONE";
            string prefixUDF = "UDF";
            string prefixUDFCOM = "UDFCOM";
            string prefixPerKey = "PERKEY";
            string prefixComKey = "COMKEY";
            string prefixResText = "RESTEXT";
            string prefixNotes = "NOTES";
            string prefixComNotes = "COMNOTES";

            _blIsBroadlookFile = false;
            _blTempIDCompanyColumnPosition = -1;
            _blTempIDContactColumnPosition = -1;
            try
            {
                foreach (string colHeaderOriginalCase in _columnHeaders)
                {
                    // Column counter/pos:
                    i++;

                    // An empty header aborts the whole pass. The message reports the zero-based
                    // position and the previous header.
                    if (String.IsNullOrEmpty(colHeaderOriginalCase))
                    {
                        throw new Exception(string.Format("Error processing column headers!\r\nNull (or possibly duplicate headers) found in or before column {0}.\r\nLast Good Column Header Found: \"{1}\""
                                                          , i.ToString(), history.ToString()));
                    }
                    history.Length = 0;
                    history.Append(colHeaderOriginalCase);

                    // Allowed headers only...
                    if (!UnallowedColumns.IsUnallowedColumn(colHeaderOriginalCase))
                    {
                        // Broadlook is allowed
                        if (BroadLookColumns.IsBroadLookColumn(colHeaderOriginalCase))
                        {
                            _blIsBroadlookFile = true;
                            // Check for Broadlook company or person column
                            if (String.Compare(colHeaderOriginalCase, BroadLookColumns.BLTempIDCompanyLabel, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                _blTempIDCompanyColumnPosition = i;
                            }
                            else if (String.Compare(colHeaderOriginalCase, BroadLookColumns.BLTempIDContactLabel, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                _blTempIDContactColumnPosition = i;
                            }
                        }

                        #region PERSONS

                        // Upper case "copy" columns for analysis 
                        string colHeaderUpperCase = colHeaderOriginalCase.ToUpper();

                        // The comparison uses the upper-cased header, so "LastName" matches
                        // LASTNAME. Columns flagged by SpecialHandlingColumns are not mapped
                        // directly and fall through to the prefix tests.
                        if (_personsDBTableColumns.ColumnsData.Contains(colHeaderUpperCase) && (!SpecialHandlingColumns.IsSpecialHandlingColumn(colHeaderUpperCase)))
                        {
                            // Special handling columns are not supported.
                            _personsDBTableColumns.ColumnsData[colHeaderUpperCase].InputFileFieldPosition = i;
                            _personsInsertColumns.Add(_personsDBTableColumns.ColumnsData[colHeaderUpperCase]);
                        }

                        // possible emails
                        else if (colHeaderUpperCase.StartsWith(prefixEmail))
                        {
                            // The label is the text after EMAIL: "EMAIL_Work" gives "Work",
                            // "EMAIL2" gives "Email 2", and a bare "EMAIL" gives null.
                            string label = BuildEmailAndPhoneDescriptionFromHeader(colHeaderOriginalCase, prefixEmail.Length, "Email");
                            DBDetailRecord rec = new DBDetailRecord(label, "EMAILADDRESSES", i);
                            _emailAddressRecords.Add(rec);
                        }
                        // maybe phones 
                        else if (colHeaderUpperCase.StartsWith(prefixPhone))
                        {
                            string label = BuildEmailAndPhoneDescriptionFromHeader(colHeaderOriginalCase, prefixPhone.Length, "Phone");
                            DBDetailRecord rec = new DBDetailRecord(label, "PHONENUMBERS", i);
                            _phonePersonsRecords.Add(rec);
                        }
                        // maybe PERSONS UDF
                        else if (colHeaderUpperCase.StartsWith(prefixUDF))
                        {
                            // "UDFColor" becomes the name "COLOR". The column is kept only when a
                            // UDF of that name exists for a persons entity type; otherwise it
                            // stays unmapped.
                            string udfName = GetUDFFieldNameFromUpperCaseHeader(colHeaderUpperCase, prefixUDF.Length);
                            if (_udfDefinitions.items.Contains(udfName)
                                && WSCommon.WSEntityTypes.IsPersonsEntityType(_udfDefinitions.items[udfName].EntityType))
                            {
                                DBDetailRecord rec = new DBDetailRecord(udfName, "UDFDATA", i);
                                _udfPersonsRecords.Add(rec);
                            }
                        }
                        // maybe ResText 
                        else if (colHeaderUpperCase.StartsWith(prefixResText))
                        {
                            // Regardless of header text, just use collection of res text.
                            string note = colHeaderOriginalCase;
                            // The whole header text becomes the record label, and every RESTEXT
                            // column feeds the same resume-text handling.
                            DBDetailRecord rec = new DBDetailRecord(note, "RESTEXT", i);
                            _resTextPersonsRecords.Add(rec);
                        }
                        // Per Key 
                        else if (colHeaderUpperCase.StartsWith(prefixPerKey))
                        {
                            // Regardless of header text, just use collection of key word columns.
                            string word = colHeaderOriginalCase;
                            DBDetailRecord rec = new DBDetailRecord(word, "PERKEY", i);
                            _perKeyWordRecords.Add(rec);
                        }
                        // Notes 
                        else if (colHeaderUpperCase.StartsWith(prefixNotes))
                        {
                            // A bare NOTES column gets an empty label, which
                            // ProcessNotesAndAppendToSqlWhenPresent writes without a "label: "
                            // prefix. "NOTES_Call" gives the label "Call". No single-character
                            // label is passed, so "NOTES2" gives just "2".
                            string label = string.Empty;

                            // Can be use with just "NOTES" to make notes "preface"
                            if (colHeaderUpperCase == prefixNotes)
                            {
                                label = string.Empty;
                            }
                            else
                            {
                                // With Any text after NOTES, Text is like an email label.
                                label = BuildEmailAndPhoneDescriptionFromHeader(colHeaderOriginalCase, prefixNotes.Length, string.Empty);
                            }
                            DBDetailRecord rec = new DBDetailRecord(label, "PERSONS", i);
                            _notesPersonsRecords.Add(rec);
                        }
                        #endregion

                        #region COMPANY

                        // Runs whether or not the persons tests matched. If PERSONS also has a
                        // COMNAME column, a COMNAME header is mapped there above and, with COM
                        // removed, to COMPANY.NAME here.
                        if (colHeaderUpperCase.StartsWith("COM"))
                        {
                            // Truncate to get "column"
                            string colHeaderCompanyOriginalCase = colHeaderOriginalCase.Substring(3);
                            // Three characters are removed from both copies, so "COMPHONE_Main" is
                            // tested as "PHONE_Main".
                            string colHeaderCompanyUpperCase = colHeaderUpperCase.Substring(3);   // Remove "com"

                            // maybe phones 
                            if (colHeaderCompanyUpperCase.StartsWith(prefixPhone))
                            {
                                string label = BuildEmailAndPhoneDescriptionFromHeader(colHeaderCompanyOriginalCase, prefixPhone.Length, "Phone");
                                DBDetailRecord rec = new DBDetailRecord(label, "PHONENUMBERS", i);
                                _phoneCompanyRecords.Add(rec);
                            }
                            // maybe UDF
                            else if (colHeaderCompanyUpperCase.StartsWith(prefixUDF )
                                     || colHeaderCompanyUpperCase.StartsWith(prefixUDFCOM))
                            {
                                string udfName = string.Empty;
                                // "COMUDFX" and "COMUDFCOMX" both give the UDF name "X", because
                                // the longer prefix is stripped when it is present.
                                if (!colHeaderCompanyUpperCase.StartsWith(prefixUDFCOM))
                                {
                                    udfName = GetUDFFieldNameFromUpperCaseHeader(colHeaderCompanyUpperCase, prefixUDF.Length);
                                }
                                else
                                {
                                    udfName = GetUDFFieldNameFromUpperCaseHeader(colHeaderCompanyUpperCase, prefixUDFCOM.Length);
                                }
                                if (_udfDefinitions.items.Contains(udfName)
                                    && WSCommon.WSEntityTypes.IsCompanyEntityType(_udfDefinitions.items[udfName].EntityType))
                                {
                                    DBDetailRecord rec = new DBDetailRecord(udfName, "UDFDATA", i);
                                    _udfCompanyRecords.Add(rec);
                                }
                            }
                            // Com Key
                            else if (colHeaderUpperCase.StartsWith(prefixComKey))
                            {
                                // Regardless of header text, just use collection of key word columns.
                                string word = colHeaderOriginalCase;
                                // The keyword test uses the full header, so it looks for COMKEY
                                // rather than the stripped text.
                                DBDetailRecord rec = new DBDetailRecord(word, "COMKEY", i);
                                _comKeyWordRecords.Add(rec);
                            }
                            // Notes
                            else if (colHeaderUpperCase.StartsWith(prefixComNotes))
                            {
                                // The notes test also uses the full header. A bare "COMNOTES" gets
                                // an empty label, and "COMNOTES_Call" gets "Call".
                                string label = string.Empty;
                                // With Any text after COMNOTES, Text is like an email label.
                                if (colHeaderUpperCase == prefixComNotes)
                                {
                                    label = string.Empty;
                                }
                                else
                                {
                                    label = BuildEmailAndPhoneDescriptionFromHeader(colHeaderOriginalCase, prefixComNotes.Length, string.Empty);
                                }

                                DBDetailRecord rec = new DBDetailRecord(label, "COMPANY", i);
                                _notesCompanyRecords.Add(rec);
                            }
                            else if (_companyDBTableColumns.ColumnsData.Contains(colHeaderCompanyUpperCase))
                            {
                                // Any remaining COM header is tried as a COMPANY column name, so
                                // "COMCITY" maps to CITY if COMPANY has that column.
                                _companyDBTableColumns.ColumnsData[colHeaderCompanyUpperCase].InputFileFieldPosition = i;
                                _companyInsertColumns.Add(_companyDBTableColumns.ColumnsData[colHeaderCompanyUpperCase]);
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }

            // The count covers all headers, whether mapped or not.
            return _columnHeaders.Length;
        }
        /// <summary>
        /// UDF names reuse the label builder with no single-character label. "UDFCOLOR" with 3
        /// characters stripped gives "COLOR", and a header of exactly "UDF" comes back whole.
        /// </summary>
        private string GetUDFFieldNameFromUpperCaseHeader(string columnUpperHeader, int leadingCharStripCount)
        {
            return BuildEmailAndPhoneDescriptionFromHeader(columnUpperHeader, leadingCharStripCount, string.Empty);

            // The build email/phone method does what we need - 
            //  - Return string after leadingCharStripCount chars stripped off and check for too short.
        }
        /// <summary>
        /// Turns a header into a label. It removes leadingCharStripCount characters, changes
        /// underscores to spaces and strips leading white space. Null or empty input, and the six
        /// bare email and phone names compared case-insensitively, return null. Input no longer
        /// than the prefix comes back unchanged. A suffix of one character or less gets
        /// singleCharLabel and a space in front when a label is given: "PHONE1" gives "Phone 1" and
        /// "PHONE_" gives "Phone ". Errors are logged and yield null rather than being thrown.
        /// </summary>
        private string BuildEmailAndPhoneDescriptionFromHeader(string input, int leadingCharStripCount, string singleCharLabel)
        {
            try
            {
                if (String.IsNullOrEmpty(input))
                {
                    return null;
                }

                #region ExcludeFromCodeCoverage
                // Skip bare, non-label'ed columns
                if (String.Compare(input, "EMAIL", true) == 0
                    || String.Compare(input, "EMAILADDRESS", true) == 0
                    || String.Compare(input, "EMAIL ADDRESS", true) == 0
                    || String.Compare(input, "PHONE", true) == 0
                    || String.Compare(input, "PHONENUMBER", true) == 0
                    || String.Compare(input, "PHONENUMBERS", true) == 0
                    )
                {
                    return null;
                }
                #endregion

                // If string is too short, it has to "just" be NOTES/PHONE/Email - So just return the "input string" 
                if (input.Length <= leadingCharStripCount)
                {
                    return input;
                }

                //  Strip the char count.
                string suffix = input.Substring(leadingCharStripCount).Replace('_', ' ');
                // "EMAIL_Home_Office" with 5 characters stripped gives "_Home_Office", then " Home
                // Office", and after this call "Home Office".
                WSCommon.WSString.StripLeadingWhiteSpace(ref suffix);

                // A single char suffix gets the label as prefix
                if (suffix.Length <= 1 && !string.IsNullOrEmpty(singleCharLabel))
                {
                    return singleCharLabel + " " + suffix;
                }

                return suffix;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                return null;
            }
        }
        /// <summary>
        /// Accepts the current row only when its field count equals the header count, it has at
        /// least one field, and no field is null. Because MissingFieldAction is ReplaceByNull, a
        /// short row shows up here as null entries. Rows rejected here bypass ProcessInputRowMain,
        /// so they are logged but are neither written to the skipped-rows file nor reported as
        /// progress.
        /// </summary>
        private bool FieldCountAndMissingFieldCheckOk()
        {
            if ((this._columnHeaders.Length != this._dataValuesArray.Length) || (this._dataValuesArray.Length == 0))
            {
                _msgLogDetail.AppendFormat(" Field count of {0} for row differs header count of {1}. Skipping row!\r\n", _dataValuesArray.Length.ToString(), _columnHeaders.Length.ToString());
                return false;
            }

            // Check for missing fields
            for (int i = 0; i < this._dataValuesArray.Length; i++)
            {
                if (this._dataValuesArray[i] == null)
                {
                    // The position is reported one-based, so a null in the third field reads as
                    // column position 3.
                    _msgLogDetail.AppendFormat(" Missing data field found in row beginning at column position {0}!. Skipping row!\r\n", (i + 1).ToString());
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Reads one field and decides what to insert. A true result means the row may go on and
        /// false means skip the row; a null valueOut means nothing to insert for this field. Null
        /// fields fail, and empty fields pass with null. Numeric SQL types are parsed and replaced
        /// by their double text, date-time types are kept as written once they parse, and all other
        /// types are checked against maxLen. Each failure follows its ImportProcessingOptions
        /// action: skip the field, skip the row, or throw to cancel the import.
        /// </summary>
        private bool GetAndValidateDataValue(string dataType, int inputPosition, int maxLen, out string valueOut)
        {
            try
            {
                if (_dataValuesArray[inputPosition] == null)
                {
                    _msgLogDetail.AppendFormat(" Missing Field {0}({1}) - Skipping to next row!", _columnHeaders[inputPosition], inputPosition.ToString());
                    valueOut = null;
                    return false;
                }
                if (_dataValuesArray[inputPosition] == string.Empty)
                {
                    valueOut = null;
                    return true;
                }
                if (SqlHandling.IsSqlServerDataTypeNumeric(dataType))
                {
                    double dblResult;
                    // Parsing uses NumberStyles.Any and the current culture. With an en-US
                    // culture, "1,234.50" parses and is passed on as "1234.5".
                    if (Double.TryParse(_dataValuesArray[inputPosition], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out dblResult))
                    {
                        valueOut = dblResult.ToString();
                        return true;
                    }
                    switch (_importProcessingOptions.OnInvalidNumber)
                    {
                        // Skipping the field returns true with a null value, so the column is left
                        // out of the insert and a default may take its place.
                        case InvalidNumberAction.SkipField:
                            valueOut = null;
                            _msgLogDetail.AppendFormat(", Skipped bad Number in column {0} \"{1}\" value: \"{2}\"", inputPosition, _columnHeaders[inputPosition], _dataValuesArray[inputPosition]);
                            return true;
                        case InvalidNumberAction.SkipRecord:
                            valueOut = null;
                            _msgLogDetail.AppendFormat(". Bad Number in column {0} \"{1}\" value: \"{2}\". Skipping row/record.", inputPosition, _columnHeaders[inputPosition], _dataValuesArray[inputPosition]);
                            return false;
                        case InvalidNumberAction.CancelProcessing:
                            // The thrown message names the zero-based column, the header, the row
                            // number and the option. It propagates out of the row and ends the
                            // import.
                            throw new Exception(string.Format(" Bad Number in column {0} \"{1}\" Row {2}, value: \"{3}\".\n\n  OnInvalidNumber option is \"{4}\""
                                                              , inputPosition, _columnHeaders[inputPosition], _inputTotalResults.RecordsRead, _dataValuesArray[inputPosition], _importProcessingOptions.OnInvalidNumber.ToString()));

                        default:
                            throw new Exception(string.Format("Unhandled OnInvalidNumber Option encountered in GetAndValidateDataValue(). Row {0}, column {1} ({2}). OnInvalidNumber is {3}"
                                                              , _inputTotalResults.RecordsRead, inputPosition, _columnHeaders[inputPosition], _importProcessingOptions.OnInvalidNumber.ToString()));
                    }
                }

                if (SqlHandling.IsSqlServerDataTypeDateTime(dataType))
                {
                    DateTime datetimeResult;
                    // A parsable date-time is passed on as the original text, not reformatted.
                    if (DateTime.TryParse(_dataValuesArray[inputPosition], out datetimeResult))
                    {
                        valueOut = _dataValuesArray[inputPosition];
                        return true;
                    }
                    switch (_importProcessingOptions.OnInvalidDateTime)
                    {
                        case InvalidDateTimeAction.SkipField:
                            valueOut = null;
                            _msgLogDetail.AppendFormat(", Skipped bad DateTime in column {0} \"{1}\" value: \"{2}\"", inputPosition, _columnHeaders[inputPosition], _dataValuesArray[inputPosition]);
                            return true;

                        case InvalidDateTimeAction.SkipRecord:
                            valueOut = null;
                            _msgLogDetail.AppendFormat(". Bad DateTime in column {0} \"{1}\" value: \"{2}\". Skipping row/record.", inputPosition, _columnHeaders[inputPosition], _dataValuesArray[inputPosition]);
                            return false;

                        case InvalidDateTimeAction.CancelProcessing:
                            throw new Exception(string.Format(" Bad DateTime in column {0} \"{1}\" Row {2}, value: \"{3}\".\n\n  OnInvalidDateTime option is \"{4}\""
                                                              , inputPosition, _columnHeaders[inputPosition], _inputTotalResults.RecordsRead, _dataValuesArray[inputPosition], _importProcessingOptions.OnInvalidDateTime.ToString()));
                        default:
                            throw new Exception(string.Format("Unhandled OnInvalidDateTime Option encountered in GetAndValidateDataValue(). Row {0}, column {1} ({2}). OnInvalidDateTime is {3}"
                                                              , _inputTotalResults.RecordsRead, inputPosition, _columnHeaders[inputPosition], _importProcessingOptions.OnInvalidDateTime.ToString()));
                    }
                }

                int dataStrLen = _dataValuesArray[inputPosition].Length;
                // Numbers and date-times have already returned above, so only other types reach
                // the length check.
                if (dataStrLen <= maxLen)
                {
                    valueOut = _dataValuesArray[inputPosition];
                    return true;
                }
                switch (_importProcessingOptions.OnMaxLenExceeded)
                {
                    case MaxLenExceededAction.TruncateField:
                        // With maxLen 30 and a 35-character value, the first 30 characters are
                        // kept and the log says the column was truncated by 5 chars.
                        valueOut = _dataValuesArray[inputPosition].Substring(0, maxLen);
                        _msgLogDetail.AppendFormat(", Truncated column {0} \"{1}\" by {2} chars to max length of ({3})", inputPosition, _columnHeaders[inputPosition], (dataStrLen - maxLen), maxLen);
                        return true;
                    case MaxLenExceededAction.SkipRecord:
                        valueOut = null;
                        _msgLogDetail.AppendFormat(". Maximum length of {0} exceeded: column {1} ({2}). Skipping row/record.", maxLen, inputPosition, _columnHeaders[inputPosition]);
                        return false;
                    case MaxLenExceededAction.CancelProcessing:
                        throw new Exception(string.Format(" Maximum string length of {0} exceeded Row {1}, column {2} ({3}). \n\n  MaxLenExceededAction option is \"{4}\""
                                            , maxLen, this._inputTotalResults.RecordsRead, inputPosition, _columnHeaders[inputPosition], _importProcessingOptions.OnMaxLenExceeded.ToString()));
                    default:
                        throw new Exception(string.Format("Unhandled MaxLenExceededAction Option encountered in GetAndValidateDataValue(). Row {0}, column {1} ({2}). MaxLenExceededAction is {3}"
                                                          , _inputTotalResults.RecordsRead, inputPosition, _columnHeaders[inputPosition], _importProcessingOptions.OnMaxLenExceeded.ToString()));
                }
            }
            catch (Exception ex)
            {
                // Logged through WSErrLog rather than this class's handler, so the last error is
                // set by a caller's catch higher up.
                WSErrLog.ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Restores lost leading zeros in zip codes. Values under 3 characters are returned
        /// unchanged. The part before the first dash is left-padded with zeros to 5 characters:
        /// "2134" gives "02134", "123" gives "00123", and "2134-5678" gives "02134-5678". Only the
        /// first two dash-separated parts are kept, and a first part of 5 or more characters is not
        /// changed.
        /// </summary>
        private string ZipCodeCheckAndFixMissingLeadingZeroes(string zipCode)
        {
            if (String.IsNullOrEmpty(zipCode))
            {
                return zipCode;
            }

            if (zipCode.Length < 3)
            {
                return zipCode;
            }

            string[] splitCode = zipCode.Split('-');
            // fix 1st value missing leading zeroes
            if (splitCode[0].Length < 5)
            {
                //  Add Leading zeroes to 5 digits
                splitCode[0] = string.Concat("00000".Substring(0, 5 - splitCode[0].Length), splitCode[0] );

            }

            // return 1st split with leading zeroes fixed
            if (splitCode.Length >= 2)
            {
                return string.Format("{0}-{1}", splitCode[0], splitCode[1]);
            }

            return splitCode[0];
        }
        /// <summary>
        /// Joins the current row's non-empty notes columns, in header order, into one NOTES value
        /// for the insert being built. A labelled column adds "Label: value", and an unlabelled one
        /// adds its value alone, after an extra line break when text came before it. With
        /// NOTES_Call holding "b" followed by NOTES holding "a", the result is "Call: b", CRLF,
        /// CRLF, "a". Nothing is appended when every notes field is empty.
        /// </summary>
        private void ProcessNotesAndAppendToSqlWhenPresent(ref DBDetailRecords notesRecords, ref SqlCommand sqlCommand, ref StringBuilder columnNames, ref StringBuilder parmNames)
        {
            // Notes to database means "stacking" (or concatenating) notes.
            if (notesRecords.Count > 0)
            {
                StringBuilder notesAll = new StringBuilder(512);
                foreach (DBDetailRecord rec in notesRecords)
                {
                    if (!String.IsNullOrEmpty(_dataValuesArray[rec.InputFileFieldPosition]))
                    {
                        // Every entry after the first starts on a new line.
                        if (notesAll.Length > 0)
                        {
                            notesAll.Append("\r\n");
                        }
                        if (String.IsNullOrEmpty(rec.Label))
                        {
                            // No note qualifier - Add newline between non-qualified (if there is "other" text.
                            if (notesAll.Length > 0)
                            {
                                notesAll.AppendFormat("\r\n");
                            }

                       }
                        else
                        {
                            notesAll.Append(rec.Label);
                            notesAll.Append(": ");
                        }
                        notesAll.Append(_dataValuesArray[rec.InputFileFieldPosition]);
                    }
                }
                if (notesAll.Length > 0)
                {
                    SqlHandling.AppendParamToSqlInsertCommand(sqlCommand, columnNames, parmNames, "NOTES", notesAll.ToString());
                }
            }
        }
    #endregion


    #region -- KW handling
        /// <summary>
        /// Inserts each keyword in the collection into tableName for the given entity ID, skipping
        /// any already stored for that ID; ProcessInputRowMain passes PERKEY or COMKEY. Every
        /// inserted row gets status 0, the default skill and years from DefaultValuesKeyWordUsage,
        /// and hits equal to direct plus synonym hits. The inserts run on the shared command, so
        /// they belong to the row's transaction. An empty collection returns true at once.
        /// </summary>
        private bool SaveKeyWords(ref DBKeyWordItemCollection kwItemCollection, string tableName, string entityID)
        {
            if (kwItemCollection.Count <= 0)
            {
                return true;
            }

            if (_kwUsageDefaults == null)
            {
                _kwUsageDefaults = new DefaultValuesKeyWordUsage(_connectionString);
            }

            // entity id becomes int.. Main table is Person's ID
            string SqlStmt = string.Format("INSERT INTO {0}(ID, KW, STATUS_FLAG, SKILL, YEARS, HITS) VALUES(@ID, @KW, @STATUS_FLAG, @SKILL, @YEARS, @HITS)", tableName);
            // The table name is formatted into the statement text above, while the values travel
            // as parameters.
            try
            {
                int addedCnt = 0;

                // Fill in fixed values
                _sqlCommand.CommandText = SqlStmt;
                foreach (KWResults kwr in kwItemCollection)
                {
                    if (!string.IsNullOrEmpty(kwr.szKW))
                    {
                        // Ignore /blank KW
                        // Check for new kw in selected table existence
                        string whereClause = string.Format("ID = {0} AND KW = '{1}'", entityID, kwr.szKW.Replace("'", "''"));
                        // entityID is an integer's text and goes in unquoted, and quotes in the
                        // keyword are doubled for the literal. The count is given the connection
                        // string rather than _sqlCommand, so it does not run inside the row's
                        // transaction.
                        int keyWordExists = SqlHandling.SelectCountFromTable(tableName, whereClause, _connectionString);
                        if (keyWordExists == 0)
                        {
                            // Hits is combined hits
                            int kwHitsCombined = kwr.nThisHitCount + kwr.nSynHitCount;

                            // A keyword found 3 times directly and twice through synonyms is
                            // stored with 5 hits. Column keywords carry 0 for both counts.
                            _sqlCommand.Parameters.Clear();
                            // 1) entity id
                            _sqlCommand.Parameters.AddWithValue("@ID", entityID);


                            // 2) KW Fields
                            _sqlCommand.Parameters.AddWithValue("@KW", kwr.szKW);

                            // 3) Status flag equals "0"
                            _sqlCommand.Parameters.AddWithValue("@STATUS_FLAG", 0);

                            // 4) Skill/Year defaults
                            _sqlCommand.Parameters.AddWithValue("@SKILL", _kwUsageDefaults.SkillDfltAssign);
                            _sqlCommand.Parameters.AddWithValue("@YEARS", _kwUsageDefaults.YearsDfltAssign);

                            // 5) Combined hits
                            _sqlCommand.Parameters.AddWithValue("@HITS", kwHitsCombined);

                            _sqlCommand.ExecuteNonQuery();
                            addedCnt++;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Runs resume text through WSProcWrapper.GetKWsFromText and adds each result whose keyword
        /// text is not yet in the collection. It returns 0 without calling when the ID is not
        /// positive, keyword processing is off, or the text is empty. Otherwise it returns the
        /// collection's total size, not the number just added. If a first document leaves 4
        /// keywords and a second adds 2, the calls return 4 and then 6.
        /// </summary>
        private int GetKWsFromText(ref string text, ref DBKeyWordItemCollection kwItemCollection, int personsID)
        {
            // If persons ID is 0, then this is a "company record" - do not pull kws - we don't write kws to database for company records.

            if (personsID <= 0)
            {
                return 0;
            }

            if (!_kwWRProcessKWs)
            {
                return 0;
            }

            if (String.IsNullOrEmpty(text))
            {
                return 0;
            }

            // Both counts are passed by reference, so they are zeroed before each call.
            this._kwResultsCount = 0;
            this._synResultsCount = 0;

            try
            {
                int cntKW = WSProcWrapper.GetKWsFromText(text, _kwResults, _kwResults.Length, ref _kwResultsCount, _synResults, _synResults.Length, ref _synResultsCount);
                if (cntKW <= 0)
                {
                    // No hits - no action taken
                    return 0;
                }
                // Only the first cntKW slots of the shared buffer belong to this call, and Take
                // never yields more than the buffer's 200.
                foreach (KWResults kw in _kwResults.Take(cntKW))
                {
                    if (!kwItemCollection.Contains(kw.szKW))
                    {
                        kwItemCollection.Add(kw);
                    }
                }

                return kwItemCollection.Count;
            }
            catch (Exception ex)
            {
                // A context line is logged before the exception itself, which is then rethrown.
                ExceptionHandler(new Exception("Following error received from WSParse.GetKWsFromText()"));
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Reads each non-empty keyword column, validates it as varchar up to 64 characters, then
        /// cleans and upper-cases it, so "Java" becomes "JAVA". Keywords already collected are
        /// ignored. New ones must exist in KEYDICT, and those found join the collection with zero
        /// hits. Missing ones skip the row, are dropped with a log note, or throw, according to
        /// OnKeyWordNotFound. The number added goes into the row results and is logged, even when
        /// it is zero.
        /// </summary>
        private bool GetKWsFromColumns(ref DBDetailRecords kwColumns, ref DBKeyWordItemCollection kwItemCollection)
        {
            if (kwColumns.Count <= 0)
            {
                return true;
            }

            try
            {
                int numAddedColumnKeyWords = 0;
                foreach (DBDetailRecord col in kwColumns)
                {
                    if (!string.IsNullOrEmpty(_dataValuesArray[col.InputFileFieldPosition]))
                    {
                        string valueOut = null;
                        // Under SkipRecord a too-long keyword skips the row here. Under
                        // TruncateField it is cut to 64 characters.
                        if (!GetAndValidateDataValue("varchar", col.InputFileFieldPosition, 64, out valueOut))
                        {
                            return false;
                        }

                        // Clean KW as best as possible
                        string kw = valueOut;
                        WSCommon.WSString.TrimAndCompress(ref kw);
                        kw = kw.ToUpper();


                        // Only import kw once
                        if (!kwItemCollection.Contains(kw))
                        {
                            // Quotes are doubled so the keyword fits in the literal. The count
                            // runs on its own connection, opened from the connection string.
                            string whereClause = string.Format("KW = '{0}'", kw.Replace("'", "''"));
                            int keyWordExists = SqlHandling.SelectCountFromTable("KEYDICT", whereClause, _connectionString);
                            if (keyWordExists <= 0)
                            {
                                if (_importProcessingOptions.OnKeyWordNotFound == KeyWordNotInDictAction.SkipRecord)
                                {
                                    _msgLogDetail.AppendFormat(". KW \"{0}\" not found. Skipping row/record.", kw);
                                    return false;
                                }
                                else
                                {
                                    if (_importProcessingOptions.OnKeyWordNotFound == KeyWordNotInDictAction.SkipKeyWord)
                                    {
                                        _msgLogDetail.AppendFormat(", KW \"{0}\" not found - skipping KW", kw);
                                    }
                                    else
                                    {
                                        // Any option other than the two above cancels the import.
                                        throw new Exception(string.Format(". Key Word \"{0}\" not in Dict - Row {1}, column {2} ({3}). OnKeyWordNotFound action is {4}"
                                                                          , kw, this._inputTotalResults.RecordsRead, col.InputFileFieldPosition, _columnHeaders[col.InputFileFieldPosition], _importProcessingOptions.OnKeyWordNotFound.ToString()));
                                    }
                                }
                            }
                            else
                            {
                                // default gives a zeroed KWResults, and the text and counts are
                                // then set explicitly.
                                KWResults kwr = default(KWResults);
                                kwr.szKW = kw;
                                kwr.szCat = string.Empty;
                                kwr.nSynHitCount = 0;
                                kwr.nThisHitCount = 0;
                                kwItemCollection.Add(kwr);
                                numAddedColumnKeyWords++;
                            }
                        }
                    }
                }
                _inputRowResults.CountColumnKeyWordsAdded += numAddedColumnKeyWords;
                _msgLogDetail.AppendFormat(", Column Key Words: {0}", numAddedColumnKeyWords);

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
    #endregion
    #region -- Row checking 
        /// <summary>
        /// Tells whether the current row describes a company: true when its company temp-ID field
        /// is non-empty. Calling it for a file that was not flagged during the header pass throws.
        /// </summary>
        private bool IsCurrentRowForBroadlookCompany()
        {
            // Broadlook Company Check is a non-empty company temp id.
            if (!_blIsBroadlookFile)
            {
                throw new Exception("IsCurrentRowForBroadlookCompany called for non-Broadlook file");
            }

            if (String.IsNullOrEmpty(_dataValuesArray[_blTempIDCompanyColumnPosition]))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Decides whether the current person may be inserted when duplicates may exist. With the
        /// Always option it returns true without any lookup. Otherwise a silent check counts
        /// duplicates by first and last name, and under Never any match skips the person. Under the
        /// remaining option a match shows the row through the worker and repeats the check with a
        /// dialog. The answer comes back in matchType: 1 skips, 2 cancels the whole import by
        /// throwing, and any other value inserts. Each outcome with duplicates is logged.
        /// </summary>
        private bool DuplicatePersonsCheckOk()
        {
            // Optimization
            if (_importProcessingOptions.PersonsDupCheckWhen == NeverAlwaysPrompt.Always)
            {
                // No special handling needed
                return true;
            }

            // FIRSTNAME and LASTNAME are read through their input positions. The caller has
            // already checked that LASTNAME is present; without FIRSTNAME the first name is empty.
            NameAddr nameAddr = new NameAddr();
            nameAddr.First = _personsInsertColumns.Contains("FIRSTNAME") ? _dataValuesArray[_personsDBTableColumns.ColumnsData["FIRSTNAME"].InputFileFieldPosition] : string.Empty;
            nameAddr.Last = _dataValuesArray[_personsDBTableColumns.ColumnsData["LASTNAME"].InputFileFieldPosition];
            // Preset to 2. It is reset to 2 before the dialog call, so if that call leaves it
            // unchanged the row is treated as a cancel.
            int matchType = 2;


            ImpDoc doc = new ImpDoc();
            // Defaults are reloaded into doc for every row checked.
            WSCommon.WSProcWrapper.GetWinRunDefaults(ref doc);

            int CheckType = DupCheckOptions.Silent;
            int DupsFound = 0;
            try
            {
                // Initial check without prompting.
                try
                {
                    // Silent mode counts matches without prompting.
                    DupsFound = WSProcWrapper.CheckForDuplicatesSimple(ref nameAddr, DupCheckOptions.Silent, ref matchType, ref doc);
                }
                catch (Exception ex)
                {
                    ExceptionHandler(new Exception("Following exception from initial call to CheckForDuplicatesSimple()"));
                    ExceptionHandler(ex);
                    throw ex;
                }

                bool checkOk = true;
                matchType = 2;  // (reset)
                if (_importProcessingOptions.PersonsDupCheckWhen == NeverAlwaysPrompt.Never)
                {
                    // Always skip - when dup found
                    if (DupsFound > 0)
                    {
                        checkOk = false;
                    }
                }
                else if (DupsFound > 0)
                {
                    // The display list is rebuilt from the current row and passed as the progress
                    // state object, so the handler receives the shared _columnDisplayItems
                    // instance.
                    GetDataIntoColumnDisplayItems();
                    if (_worker != null)
                    {
                        _worker.ReportProgress(ProgressChangedType.DisplayDuplicate, _columnDisplayItems);
                    }

                    // Dup found - pop a dlg and get user's answer.
                    CheckType = DupCheckOptions.DialogAddSkipCancel; // check and prompt
                    try
                    {
                        // The local var "matchType" is set from User's input
                        DupsFound = WSProcWrapper.CheckForDuplicatesSimple(ref nameAddr, CheckType, ref matchType, ref doc);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler(new Exception("Following exception from (WSParse).CheckForDuplicatesSimple()"));
                        ExceptionHandler(ex);
                        throw ex;
                    }

                    if (matchType == 1)
                    {
                        // User selected to skip the record
                        checkOk = false;
                    }
                    else if (matchType == 2)
                    {
                        // User typed cancel on dlg
                        _msgLogDetail.AppendFormat(" Dups found {0} - User Chose to Cancel Import", DupsFound);
                        // This exception passes out through ProcessInputRowMain to the import's
                        // catch, which rolls back and ends processing.
                        throw new Exception("Processing cancelled by user during duplicate checking!");
                    }
                }
                // CheckType still holds Silent unless the dialog ran, which lets the log tell a
                // user's choice apart from a fixed option.
                if (checkOk)
                {
                    if (DupsFound > 0)
                    {
                        if (CheckType == DupCheckOptions.DialogAddSkipCancel)
                        {
                            _msgLogDetail.AppendFormat(" Dups found {0} - User Chose to Insert", DupsFound);
                        }
                        else
                        {
                            _msgLogDetail.AppendFormat(" Dups found {0} - Option is Always Insert", DupsFound);
                        }
                    }
                }
                else  // check not ok
                {
                    if (DupsFound > 0)
                    {
                        if (CheckType == DupCheckOptions.DialogAddSkipCancel)
                        {
                            _msgLogDetail.AppendFormat(" Dups found {0} - User Chose to Skip", DupsFound);
                        }
                        else
                        {
                            _msgLogDetail.AppendFormat(" Dups found {0} - Option is Never Insert", DupsFound);
                        }
                    }
                }
                return checkOk;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
            finally
            {
                // Runs on every path past the Always shortcut and clears any duplicate display
                // that was shown.
                if (_worker != null)
                {
                    // Clear duplicate display condition
                    _worker.ReportProgress(ProgressChangedType.ClearDuplicateDisplay, 0);
                }
            }

        }
        /// <summary>
        /// Decides whether the row holds a person to insert, and logs "Last, First" when it does.
        /// It fails without logging when no LASTNAME column is mapped, logs a skip when the last
        /// name is empty, and logs another when person processing is off. Because the name is
        /// tested first, a company-only import logs "Skipping for person - Option not selected" for
        /// each row that has a last name. A missing FIRSTNAME column logs an empty first name.
        /// </summary>
        private bool ValidPersonsNameInRowCheckOk()
        {
            try
            {
                if (!_personsInsertColumns.Contains("LASTNAME"))
                {
                    return false;
                }
                string lastName = _dataValuesArray[_personsDBTableColumns.ColumnsData["LASTNAME"].InputFileFieldPosition];
                if (string.IsNullOrEmpty(lastName))
                {
                    _msgLogDetail.Append(" Skipping for person - No LASTNAME");
                    return false;
                }

                if (!_importProcessingOptions.ProcessFileForPersons)
                {
                    _msgLogDetail.Append(" Skipping for person - Option not selected");
                    return false;
                }

                string firstName = string.Empty;
                if (_personsInsertColumns.Contains("FIRSTNAME"))
                {
                    firstName = _dataValuesArray[_personsDBTableColumns.ColumnsData["FIRSTNAME"].InputFileFieldPosition];
                }
                _msgLogDetail.AppendFormat(" \"{0}, {1}\"", lastName, firstName);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
    #endregion
  
    #region --Transactions and main persons/company processing
        /// <summary>
        /// Starts the row's transaction and attaches it to the shared command, so every later
        /// insert for the row runs inside it until commit or rollback.
        /// </summary>
        private void SqlTransactionStart()
        {
            try
            {
                _sqlTransaction = _sqlConnection.BeginTransaction();
                _sqlCommand.Transaction = _sqlTransaction;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Reads the transaction through the command's Transaction property. Before the first row's
        /// transaction the property is null, so this returns false.
        /// </summary>
        private bool SqlTransactionInProcess()
        {
            try
            {
                if (_sqlCommand.Transaction == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Commits the row, then merges its results into the totals and appends the inserted IDs to
        /// the caller's lists. Totals change only here, so a rolled-back row adds nothing to them.
        /// First IDs keep the first positive value seen and last IDs keep the largest: persons 101,
        /// 102 and 105 give first 101 and last 105.
        /// </summary>
        private void SqlTransactionCommit()
        {
            try
            {
                _sqlTransaction.Commit();
                _msgLogDetail.AppendFormat(". Transaction Committed.\r\n");

                _inputTotalResults.RowResults += _inputRowResults;

                if (_inputRowResults.IDAssignedToPersonAdded > 0)
                {
                    _idsPersonsInserted.Add(_inputRowResults.IDAssignedToPersonAdded);
                }
                if (_inputRowResults.IDAssignedToCompanyAdded > 0)
                {
                    _idsCompaniesInserted.Add(_inputRowResults.IDAssignedToCompanyAdded);
                }
                if (_inputRowResults.CountPersonsAddedToDatabase > 0)
                {
                    if (_inputTotalResults.FirstIDAssignedToPerson <= 0)
                    {
                        _inputTotalResults.FirstIDAssignedToPerson = _inputRowResults.IDAssignedToPersonAdded;
                    }
                    if (_inputTotalResults.LastIDAssignedToPerson < _inputRowResults.IDAssignedToPersonAdded)
                    {
                        _inputTotalResults.LastIDAssignedToPerson = _inputRowResults.IDAssignedToPersonAdded;
                    }
                }
                if (_inputRowResults.CountCompaniesAddedToDatabase > 0)
                {
                    if (_inputTotalResults.FirstIDAssignedToCompany <= 0)
                    {
                        _inputTotalResults.FirstIDAssignedToCompany = _inputRowResults.IDAssignedToCompanyAdded;
                    }
                    if (_inputTotalResults.LastIDAssignedToCompany < _inputRowResults.IDAssignedToCompanyAdded)
                    {
                        _inputTotalResults.LastIDAssignedToCompany = _inputRowResults.IDAssignedToCompanyAdded;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Rolls the row back, so its results are not merged. The reason was logged by whichever
        /// step returned false or threw.
        /// </summary>
        private void SqlTransactionRollback()
        {
            try
            {
                _sqlTransaction.Rollback();
                _msgLogDetail.AppendFormat(". Transaction Rolled Back.\r\n");
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Inserts the PERSONS row for the current input row. It returns true at once when no
        /// PERSONS columns are mapped, returns false when a field fails validation, and throws on
        /// errors. Mapped non-empty values go in first, then the combined notes, then one default
        /// for each default-value property not already supplied, then SALUTATION from the first
        /// name, the new ID and an optional company ID. It may also choose a company: an existing
        /// one to link, or a newly reserved ID for ProcessInputRowCompany to insert.
        /// </summary>
        private bool ProcessInputRowPersons()
        {
            try
            {
                if (_personsInsertColumns.Count <= 0)
                {
                    return true;
                }
                int personsID = 0;
                int companyID = 0;
                bool blLinkExistingCompany = false;
                string coname = string.Empty;
                // These two builders collect the column list and the matching parameter list that
                // form the INSERT text built further down.
                StringBuilder SqlCommandColumnNames = new StringBuilder(1024);
                StringBuilder SqlCommandValueParameterNames = new StringBuilder(1024);
                _sqlCommand.Parameters.Clear();

                if (_importProcessingOptions.LinkExistingCompaniesToNewPersons
                    && _personsInsertColumns.Contains("COMNAME"))
                {
                    // CO name can only be used when there is a "Link to"

                    coname = _dataValuesArray[_personsDBTableColumns.ColumnsData["COMNAME"].InputFileFieldPosition];
                    // Company linking needs both the option and a mapped COMNAME column, and an
                    // empty company name links nothing.
                    if (!string.IsNullOrEmpty(coname))
                    {
                        // A match by name links the person to that company. Otherwise, with the
                        // create option, a new COMPANY_ID is reserved now and inserted later by
                        // ProcessInputRowCompany.
                        companyID = SqlHandling.LookupCompanyIDByCompanyName(_connectionString, coname);
                        if (companyID > 0)
                        {
                            blLinkExistingCompany = true;
                        }
                        else if (_importProcessingOptions.CreateNewCompaniesForNewPersonsWhenPossible)
                        {
                            // This means we need to assign an ID for the company and add it to the companies table
                            companyID = SqlHandling.GetNewDBEntityID(_connectionString, "COMPANY_ID");
                            blLinkExistingCompany = false;
                        }
                    }
                }

                // Gather data to write to Persons record
                foreach (DBColumn col in _personsInsertColumns)
                {
                    // The flag is reset for every row because these DBColumn objects live across
                    // rows.
                    col.UsedInCurrentSqlStmt = false;
                    string valueOut = null;
                    // A false result skips the whole row, and ProcessInputRowMain rolls back the
                    // open transaction.
                    if (!GetAndValidateDataValue(col.DataType, col.InputFileFieldPosition, col.CharMaxLen, out valueOut))
                    {
                        return false;
                    }
                    if (!String.IsNullOrEmpty(valueOut))
                    {
                        // The zip fix applies only to columns named ZIP or COMZIP.
                        if (col.Name == "ZIP" || col.Name == "COMZIP")
                        {
                            valueOut = ZipCodeCheckAndFixMissingLeadingZeroes(valueOut);
                        }

                        // Append values needed for processing to sql insert statement
                        SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, col.Name, valueOut);
                        col.UsedInCurrentSqlStmt = true;
                    }
                }

                ProcessNotesAndAppendToSqlWhenPresent(ref _notesPersonsRecords, ref _sqlCommand, ref SqlCommandColumnNames, ref SqlCommandValueParameterNames);

                // Gather data to write to Persons record - Defaults for required but not "set" columns...
                //  Uses reflection to "walk" default fields
                //   The only exception here is HomePrimary.
                foreach (PropertyInfo pi in _propPersonsFieldsDefaults)
                {
                    string upperName = pi.Name.ToUpper();
                    // A property named HomePrimary is matched as HOMEPRIMARY, so property names
                    // must equal column names apart from case. Only mapped columns can be skipped
                    // or special-cased here. Properties that match no mapped column fall through
                    // and are appended as defaults too.
                    if (_personsInsertColumns.Contains(upperName))
                    {
                        // A column that supplied a value keeps it. A mapped column whose field was
                        // empty falls through and receives the default.
                        if (_personsInsertColumns[upperName].UsedInCurrentSqlStmt)
                        {
                            // Already added field to sql parameter list...                        
                            continue;
                        }

                        // Special Handling: HomePrimary
                        if (upperName == "HOMEPRIMARY"
                            && _personsInsertColumns.Contains("CATEGORY")
                            )
                        {
                            // Applies only when a HOMEPRIMARY column is mapped but its field was
                            // empty and CATEGORY is also mapped; the value is derived from the raw
                            // CATEGORY text. With no HOMEPRIMARY column the plain default is used.
                            string homePrimDefault = _personFieldsDefaultValues.SetHomePrimaryBasedOnPersonsCategory(_dataValuesArray[_personsInsertColumns["CATEGORY"].InputFileFieldPosition]);
                            SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, "HOMEPRIMARY", homePrimDefault);
                            continue;
                        }
                    }

                    // Normal output...
                    SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, upperName, pi.GetValue(_personFieldsDefaultValues, null));
                }

                // Conditional defaults - Salutation
                if (!_personsInsertColumns.Contains("SALUTATION")
                    && _personsInsertColumns.Contains("FIRSTNAME"))
                {
                    // Salutation is built from the first name
                    DBColumn colFirstName = _personsInsertColumns["FIRSTNAME"];
                    // The first name is validated against SALUTATION's type and length. With the
                    // truncate option, a first name longer than SALUTATION allows is cut to that
                    // length.
                    DBColumn colSalutation = _personsDBTableColumns.ColumnsData["SALUTATION"];
                    string valueOut = null;
                    if (!GetAndValidateDataValue(colSalutation.DataType, colFirstName.InputFileFieldPosition, colSalutation.CharMaxLen, out valueOut))
                    {
                        return false;
                    }

                    // Just Normalize the "constructed" column.
                    SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, "SALUTATION", SqlHandling.GetNormalizedParameterValue(colSalutation, valueOut));
                }

                // Add Id and build the persons insert sql stmt
                personsID = SqlHandling.GetNewDBEntityID(_connectionString, "PERSONS_ID");
                // The ID is fetched before the insert. A non-positive value throws, and the row
                // rolls back.
                if (personsID <= 0)
                {
                    throw new Exception("Failure getting ID for new person's record");
                }

                SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, "ID", personsID);
                // COMID is written both for a linked company and for one whose ID was just
                // reserved.
                if (companyID > 0 && _importProcessingOptions.LinkExistingCompaniesToNewPersons)
                {
                    SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, "COMID", companyID);
                }
                _sqlCommand.CommandText = "INSERT INTO PERSONS(" + SqlCommandColumnNames.ToString() + ") VALUES(" + SqlCommandValueParameterNames.ToString() + ")";

                _sqlCommand.ExecuteNonQuery();
                _inputRowResults.IDAssignedToPersonAdded = personsID;
                _inputRowResults.CountPersonsAddedToDatabase = 1;
                _msgLogDetail.AppendFormat(" ID# {0}", personsID);
                // A linked ID marks the company as existing, which ProcessInputRowCompany treats
                // as nothing to insert. A reserved ID becomes the company to add.
                if (companyID > 0)
                {
                    if (blLinkExistingCompany)
                    {
                        _inputRowResults.IDUsedToLinkExistingCompanyToPerson = companyID;
                        _msgLogDetail.AppendFormat(" Linked to \"{0}\" ID# {1}", coname, companyID);
                    }
                    else
                    {
                        _inputRowResults.IDAssignedToCompanyAdded = companyID;
                        _msgLogDetail.AppendFormat(" and Adding Company \"{0}\" ID# {1}", coname, companyID);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Inserts a COMPANY row for the current input row when conditions allow, returning true
        /// when it inserts or deliberately does nothing. Nothing happens when no PERSONS columns
        /// are mapped, the company name is empty, neither company processing nor company creation
        /// is on, or the person was linked to an existing company. A name match against an existing
        /// company counts as a skipped duplicate but still returns true, so the person can commit.
        /// The insert is built like the person's, without the HOMEPRIMARY and salutation rules.
        /// </summary>
        private bool ProcessInputRowCompany()
        {
            try
            {
                string nameValue = string.Empty;
                bool checkConditions = true;
                StringBuilder SqlCommandColumnNames = new StringBuilder(1024);
                StringBuilder SqlCommandValueParameterNames = new StringBuilder(1024);

                //  New company columns initial if steps.
                if (_companyInsertColumns.Contains("NAME")
                    && _companyInsertColumns["NAME"].InputFileFieldPosition >= 0)
                {
                    // The name is read through the COMPANY metadata's position, the same object
                    // mapped from a COMNAME header.
                    nameValue = _dataValuesArray[_companyDBTableColumns.ColumnsData["NAME"].InputFileFieldPosition];
                }

                #region First, run some checks

                checkConditions = true;
                if (_personsInsertColumns.Count <= 0)
                {
                    checkConditions = false;
                }
                else if (string.IsNullOrEmpty(nameValue))
                {
                    checkConditions = false;
                }
                else if ((!_importProcessingOptions.ProcessFileForCompanies) && !_importProcessingOptions.CreateNewCompaniesForNewPersonsWhenPossible)
                {
                    // The (default) "link existing companies' option does not trigger company insert
                    checkConditions = false;
                }

                // This value will be:
                //  - Non zero when LinkExistingCompaniesToNewPersons AND a
                //  - valid match was found for the input name.
                else if (_inputRowResults.IDUsedToLinkExistingCompanyToPerson > 0)
                {
                    checkConditions = false;
                }
                if (!checkConditions)
                {
                    return true;
                }
                #endregion

                // Check processing options - we need to see if we need to assign a company ID at this point
                if (_importProcessingOptions.ProcessFileForPersons)
                {
                    // Only Assign ID if one is not already assigned...
                    if (_inputRowResults.IDAssignedToCompanyAdded <= 0)
                    {
                        // With person processing on, an ID already reserved by
                        // ProcessInputRowPersons is reused without a second lookup. Otherwise a
                        // name match means a duplicate, and a new ID is drawn only when no match
                        // exists.
                        Int32 companyID = SqlHandling.LookupCompanyIDByCompanyName(_connectionString, nameValue);
                        if (companyID > 0)
                        {
                            // Returning true without an insert lets the person, if one was added,
                            // still commit.
                            _inputRowResults.CountCompaniesSkippedDuplicates = 1;
                            _msgLogDetail.AppendFormat(", Skipped - Company name is duplicate to Com ID {0}", companyID);
                            return true;
                        }
                        _inputRowResults.IDAssignedToCompanyAdded = SqlHandling.GetNewDBEntityID(_connectionString, "COMPANY_ID");
                        _msgLogDetail.AppendFormat(", Adding Company \"{0}\" {1}", nameValue, _inputRowResults.IDAssignedToCompanyAdded);
                    }
                }
                else if (_importProcessingOptions.ProcessFileForCompanies)
                {
                    // For company-only runs, Never skips names already in COMPANY and Always
                    // inserts regardless. Any other setting throws and ends the import.
                    if (_importProcessingOptions.CompanyDupCheckWhen == NeverAlwaysPrompt.Never)
                    {
                        Int32 companyID = SqlHandling.LookupCompanyIDByCompanyName(_connectionString, nameValue);
                        if (companyID > 0)
                        {
                            _inputRowResults.CountCompaniesSkippedDuplicates = 1;
                            _msgLogDetail.AppendFormat(" Skipped - Duplicate to Com ID {0}", companyID);
                            return true;
                        }
                        _inputRowResults.IDAssignedToCompanyAdded = SqlHandling.GetNewDBEntityID(_connectionString, "COMPANY_ID");
                        _msgLogDetail.AppendFormat(" Adding Company \"{0}\" {1}", nameValue, _inputRowResults.IDAssignedToCompanyAdded);
                    }
                    else if (_importProcessingOptions.CompanyDupCheckWhen == NeverAlwaysPrompt.Always)
                    {
                        // Dups will be added.
                        _inputRowResults.IDAssignedToCompanyAdded = SqlHandling.GetNewDBEntityID(_connectionString, "COMPANY_ID");
                        _msgLogDetail.AppendFormat(" Adding Company \"{0}\" {1}", nameValue, _inputRowResults.IDAssignedToCompanyAdded);
                    }
                    else
                    {
                        throw new Exception("Invalid company duplicate check option.");
                    }
                }
                else
                {
                    throw new Exception("Invalid import processing options.");
                }

                // Be extra cautious - shouldn't happen (Assigned ID should be > 0)
                if (_inputRowResults.IDAssignedToCompanyAdded <= 0)
                {
                    // A non-positive ID leaves the row without a company insert.
                    return true;
                }


                // Build parameter and column name for sql insert to company
                _sqlCommand.Parameters.Clear();

                // Each mapped company column is validated and appended like the person columns,
                // and a failed field skips the row.
                foreach (DBColumn col in _companyInsertColumns)
                {
                    string valueOut = null;
                    col.UsedInCurrentSqlStmt = false;
                    if (!GetAndValidateDataValue(col.DataType, col.InputFileFieldPosition, col.CharMaxLen, out valueOut))
                    {
                        return false;
                    }
                    if (!String.IsNullOrEmpty(valueOut))
                    {
                        if (col.Name == "ZIP" || col.Name == "COMZIP")
                        {
                            valueOut = ZipCodeCheckAndFixMissingLeadingZeroes(valueOut);
                        }

                        // Append values needed for processing to sql insert statement
                        SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, col.Name, valueOut);
                        col.UsedInCurrentSqlStmt = true;
                    }
                }
                ProcessNotesAndAppendToSqlWhenPresent(ref _notesCompanyRecords, ref _sqlCommand, ref SqlCommandColumnNames, ref SqlCommandValueParameterNames);

                // Gather default data to write to Company record
                foreach (PropertyInfo pi in _propCompanyFieldsDefaults)
                {
                    string upperName = pi.Name.ToUpper();
                    if (_companyInsertColumns.Contains(upperName))
                    {
                        if (_companyInsertColumns[upperName].UsedInCurrentSqlStmt)
                        {
                            // Already added field to sql parameter list...
                            continue;
                        }
                    }

                    // Defaults fill every property not already supplied by a non-empty company
                    // column.
                    SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, upperName, pi.GetValue(_companyFieldsDefaultValues, null));
                }
               
                SqlHandling.AppendParamToSqlInsertCommand(_sqlCommand, SqlCommandColumnNames, SqlCommandValueParameterNames, "ID", _inputRowResults.IDAssignedToCompanyAdded);
                _sqlCommand.CommandText = "INSERT INTO COMPANY(" + SqlCommandColumnNames.ToString() + ") VALUES(" + SqlCommandValueParameterNames.ToString() + ")";

                _sqlCommand.ExecuteNonQuery();

                _msgLogDetail.AppendFormat(" Inserted", _inputRowResults.IDAssignedToCompanyAdded);
                _inputRowResults.CountCompaniesAddedToDatabase = 1;


                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
    #endregion
    #region -- Fill/db handling for detail rows
        /// <summary>
        /// Inserts the current person's email addresses. Each non-empty email column is validated
        /// as varchar up to 254 characters and compared case-insensitively with the addresses
        /// already taken from this row, so two values that differ only in case yield one row. The
        /// first address kept gets EmailTypes.Primary and later ones get the next value. Replica
        /// IDs are fetched for all addresses before any insert, and a non-positive one throws so
        /// the row rolls back.
        /// </summary>
        private bool ProcessInputRowEmailAddresses()
        {
            try
            {
                int typePrimary = EmailTypes.Primary;
                int cntRowsAdded = 0;
                EmailAddresses addresses = new EmailAddresses();
                string strSqlStmt = "INSERT INTO EMAILADDRESSES (ID,ENTITYTYPE,REPLICID,EMAILTYPE,BULKEMAILRESTRICT,ISEXCLUDED,EMAILADDRESS,DESCRIPTION) VALUES(@ID,@ENTITYTYPE,@REPLICID,@EMAILTYPE,@BULKEMAILRESTRICT,@ISEXCLUDED,@EMAILADDRESS,@DESCRIPTION)";

                // Gather email address info. 
                foreach (DBDetailRecord rec in _emailAddressRecords)
                {
                    // Check for email input data...
                    if (!string.IsNullOrEmpty(_dataValuesArray[rec.InputFileFieldPosition]))
                    {
                        string valueOut = null;
                        if (!GetAndValidateDataValue("varchar", rec.InputFileFieldPosition, 254, out valueOut))
                        {
                            return false;
                        }

                        // Do not add dup email addresses
                        bool addRow = true;
                        foreach (EmailAddress testRowData in addresses)
                        {
                            if (valueOut.ToLower() == testRowData.AddressText.ToLower())
                            {
                                addRow = false;
                                break;
                            }
                        }
                        if (addRow)
                        {
                            EmailAddress newAddress = new EmailAddress();

                            // Need to "hand feed" person's ID.
                            newAddress.ID = _inputRowResults.IDAssignedToPersonAdded;
                            newAddress.EntityType = WSEntityTypes.Persons;
                            newAddress.EmailType = typePrimary;
                            if (typePrimary == EmailTypes.Primary)
                            {
                                // The type advances once, so with Primary equal to p the first
                                // address gets p and every later one gets p + 1.
                                typePrimary++;
                            }
                            if (String.IsNullOrEmpty(rec.Label))
                            {
                                newAddress.Description = null;
                            }
                            else
                            {
                                // Descriptions come from the header label, cut to 60 characters.
                                // An empty label leaves the description null.
                                newAddress.Description = rec.Label.Substring(0, (60 < rec.Label.Length ? 60 : rec.Label.Length));
                            }
                            newAddress.AddressText = valueOut;
                            addresses.Add(newAddress);
                        }
                    }
                }
                // Don't try ... all columns are NULL...
                if (addresses.Count <= 0)
                {
                    return true;
                }
                // Need replic id to write the record
                foreach (EmailAddress addrInfo in addresses)
                {
                    addrInfo.ReplicID = SqlHandling.GetNewDBEntityID(_connectionString, "REPLIC_ID");
                    if (addrInfo.ReplicID <= 0)
                    {
                        throw new Exception("Failure getting Replic ID for new email record");
                    }
                }

                _sqlCommand.CommandText = strSqlStmt;
                foreach (EmailAddress addr in addresses)
                {
                    // ReplicID is positive here, since a non-positive one has already thrown.
                    if (addr.ReplicID > 0)
                    {
                        _sqlCommand.Parameters.Clear();
                        _sqlCommand.Parameters.AddWithValue("@ID", SqlHandling.CheckAndHandleDBNulls(addr.ID));
                        _sqlCommand.Parameters.AddWithValue("@ENTITYTYPE", SqlHandling.CheckAndHandleDBNulls(addr.EntityType));
                        _sqlCommand.Parameters.AddWithValue("@REPLICID", SqlHandling.CheckAndHandleDBNulls(addr.ReplicID));
                        _sqlCommand.Parameters.AddWithValue("@EMAILTYPE", SqlHandling.CheckAndHandleDBNulls(addr.EmailType));
                        _sqlCommand.Parameters.AddWithValue("@BULKEMAILRESTRICT", SqlHandling.CheckAndHandleDBNulls(addr.BulkEmailRestrict));
                        _sqlCommand.Parameters.AddWithValue("@ISEXCLUDED", SqlHandling.CheckAndHandleDBNulls(addr.IsExcluded));
                        _sqlCommand.Parameters.AddWithValue("@EMAILADDRESS", SqlHandling.CheckAndHandleDBNulls(addr.AddressText));
                        _sqlCommand.Parameters.AddWithValue("@DESCRIPTION", SqlHandling.CheckAndHandleDBNulls(addr.Description));
                        _sqlCommand.ExecuteNonQuery();
                        cntRowsAdded++;
                    }
                }
                _inputRowResults.CountEmailAddressesAdded = cntRowsAdded;
                _msgLogDetail.AppendFormat(", Email Addresses: {0}", cntRowsAdded);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Inserts phone numbers for the person or company just added, then caller-ID lookup rows
        /// for them. It returns true without work when the entity has no new ID. Each non-empty
        /// phone field is validated, then parsed into a PhoneNumber from the raw field text. A
        /// number is dropped when it is empty or its area code and local number match one already
        /// kept. Labels choose the number type, and if no label marks primary voice, the first kept
        /// number becomes primary voice.
        /// </summary>
        private bool ProcessInputRowPhoneNumbers(string entityType)
        {
            try
            {
                bool blHasPrimary = false;
                DBDetailRecords phoneRecords = null;
                string personOrCompanyName = null; 
                if (entityType == WSEntityTypes.Persons)
                {
                    if (_inputRowResults.IDAssignedToPersonAdded <= 0)
                    {
                        return true;
                    }
                    phoneRecords = _phonePersonsRecords;
                    // The caller-ID name is "Last, First", or just the last name when the first
                    // name is absent or empty.
                    string last = _dataValuesArray[_personsDBTableColumns.ColumnsData["LASTNAME"].InputFileFieldPosition];
                    string first = string.Empty;
                    if (_personsInsertColumns.Contains("FIRSTNAME"))
                    {
                        first = _dataValuesArray[_personsDBTableColumns.ColumnsData["FIRSTNAME"].InputFileFieldPosition];
                    }
                    if (String.IsNullOrEmpty(first))
                    {
                        personOrCompanyName = last;
                    }
                    else
                    {
                        personOrCompanyName = string.Format("{0}, {1}", last, first);
                    }
                }
                else if (entityType == WSEntityTypes.Company)
                {
                    if (_inputRowResults.IDAssignedToCompanyAdded <= 0)
                    {
                        return true;
                    }
                    phoneRecords = _phoneCompanyRecords;
                    // Company entries use the COMPANY NAME field as the caller-ID name.
                    personOrCompanyName = _dataValuesArray[_companyDBTableColumns.ColumnsData["NAME"].InputFileFieldPosition];
                }
                else
                {
                    throw new Exception("Unexpected Entity Type encountered in ProcessInputRowPhoneNumbers()!");
                }

                int cntRowsAdded = 0;
                PhoneNumbers phones = new PhoneNumbers();

                // Gather phone number data type info. Do not add dup phone numbers       
                foreach (DBDetailRecord rec in phoneRecords)
                {
                    if (!string.IsNullOrEmpty(_dataValuesArray[rec.InputFileFieldPosition]))
                    {
                        string valueOut = null;
                        // Validation only decides whether the row continues. The PhoneNumber below
                        // is built from the unmodified field.
                        if (!GetAndValidateDataValue("varchar", rec.InputFileFieldPosition, 254, out valueOut))
                        {
                            return false;
                        }

                        PhoneNumber phone = new PhoneNumber(_dataValuesArray[rec.InputFileFieldPosition]);
                        if (!phone.IsEmpty())
                        {
                            bool addRow = true;
                            foreach (PhoneNumber testRowData in phones)
                            {
                                if (((phone.AreaCode == testRowData.AreaCode)
                                  && (phone.LocalNumber == testRowData.LocalNumber)))
                                {
                                    addRow = false;
                                    break;
                                }
                            }
                            if (addRow)
                            {
                                // A description parsed from the number wins; otherwise the header
                                // label is used.
                                if (phone.Description == null)
                                {
                                    phone.Description = rec.Label;
                                }
                                phone.NumberType = PhoneNumberTypes.Standard;
                                // Every label starting with the primary voice label gets
                                // PrimaryVoice, and labels starting with the fax label get
                                // PrimaryFax. Other labels keep Standard.
                                if (!String.IsNullOrEmpty(rec.Label))
                                {
                                    // One voice per person
                                    if (rec.Label.StartsWith(PhoneNumberTypes.PrimaryVoiceLabel, StringComparison.OrdinalIgnoreCase))
                                    {
                                        phone.NumberType = PhoneNumberTypes.PrimaryVoice;
                                        blHasPrimary = true;
                                    }
                                        // One fax per person
                                    else if (rec.Label.StartsWith(PhoneNumberTypes.PrimaryFaxLabel, StringComparison.OrdinalIgnoreCase))
                                    {
                                        phone.NumberType = PhoneNumberTypes.PrimaryFax;
                                    }
                                }
                                phone.EntityType = entityType;
                                if (entityType == WSEntityTypes.Company)
                                {
                                    phone.ID = _inputRowResults.IDAssignedToCompanyAdded;
                                }
                                else
                                {
                                    phone.ID = _inputRowResults.IDAssignedToPersonAdded;
                                }
                                phones.Add(phone);
                            }
                        }
                    }
                }
                // Exit - no phones present
                if (phones.Count <= 0 )
                {
                    return true;
                }

                 // When no label produced a primary voice number, the first kept number in header
                 // order becomes one.
                 if (!blHasPrimary)
                 {
                    // Primary Voice must be present (first phone number row)...
                     phones[0].NumberType = PhoneNumberTypes.PrimaryVoice;
                 }
                // Need replic id to write the record
                foreach (PhoneNumber phone in phones)
                {
                    phone.ReplicID = SqlHandling.GetNewDBEntityID(_connectionString, "REPLIC_ID");
                    if (phone.ReplicID <= 0)
                    {
                        throw new Exception("Failure getting Replic ID for new phone number record");
                    }
                }
                string phoneSQLStmt  = "INSERT INTO PHONENUMBERS (ID,ENTITYTYPE,REPLICID,NUMBERTYPE,COUNTRY,AREACODE,LOCALNUMBER,EXTENSION,DESCRIPTION) VALUES(@ID,@ENTITYTYPE,@REPLICID,@NUMBERTYPE,@COUNTRY,@AREACODE,@LOCALNUMBER,@EXTENSION,@DESCRIPTION)";
                _sqlCommand.CommandText = phoneSQLStmt;
                foreach (PhoneNumber phone in phones)
                {
                    _sqlCommand.Parameters.Clear();
                    _sqlCommand.Parameters.AddWithValue("@ID", SqlHandling.CheckAndHandleDBNulls(phone.ID));
                    _sqlCommand.Parameters.AddWithValue("@ENTITYTYPE", SqlHandling.CheckAndHandleDBNulls(phone.EntityType));
                    _sqlCommand.Parameters.AddWithValue("@REPLICID", SqlHandling.CheckAndHandleDBNulls(phone.ReplicID));
                    _sqlCommand.Parameters.AddWithValue("@NUMBERTYPE", SqlHandling.CheckAndHandleDBNulls(phone.NumberType));
                    _sqlCommand.Parameters.AddWithValue("@COUNTRY", SqlHandling.CheckAndHandleDBNulls(phone.CountryCode));
                    _sqlCommand.Parameters.AddWithValue("@AREACODE", SqlHandling.CheckAndHandleDBNulls(phone.AreaCode));
                    _sqlCommand.Parameters.AddWithValue("@LOCALNUMBER", SqlHandling.CheckAndHandleDBNulls(phone.LocalNumber));
                    _sqlCommand.Parameters.AddWithValue("@EXTENSION", SqlHandling.CheckAndHandleDBNulls(phone.Extension));
                    _sqlCommand.Parameters.AddWithValue("@DESCRIPTION", SqlHandling.CheckAndHandleDBNulls(phone.Description));
                    _sqlCommand.ExecuteNonQuery();
                    cntRowsAdded++;
                }

                // NOW - write out the caller ID records
                string callerIdSQLStmt = "INSERT INTO CALLERIDLOOKUP(ID,WSNAME,ENTITYTYPE,CALLERIDNUMBER,MANUALADD,CALLCOUNT,CREATEDATE) VALUES(@ID,@WSNAME,@ENTITYTYPE,@AREACODE+@LOCALNUMBER,0,0,@CREATEDATE)";
                _sqlCommand.CommandText = callerIdSQLStmt;
                PhoneNumber lastPhone = null;
                foreach (PhoneNumber phone in phones)
                {
                    // A number is skipped when its area code and local number text equals the
                    // previous entry's. The list was already deduplicated above.
                    if (lastPhone != null && (lastPhone.AreaCode.ToString() + lastPhone.LocalNumber.ToString()
                        == phone.AreaCode.ToString() + phone.LocalNumber.ToString())) 
                    {
                        continue;
                    }
                    _sqlCommand.Parameters.Clear();
                    _sqlCommand.Parameters.AddWithValue("@ID", SqlHandling.CheckAndHandleDBNulls(phone.ID));
                    _sqlCommand.Parameters.AddWithValue("@ENTITYTYPE", SqlHandling.CheckAndHandleDBNulls(phone.EntityType));
                    _sqlCommand.Parameters.AddWithValue("@AREACODE", SqlHandling.CheckAndHandleDBNulls(phone.AreaCode));
                    _sqlCommand.Parameters.AddWithValue("@LOCALNUMBER", SqlHandling.CheckAndHandleDBNulls(phone.LocalNumber));
                    // The create date is the current date passed through StripTimeComponent.
                    _sqlCommand.Parameters.AddWithValue("@CREATEDATE", WSCommon.WSDateTime.StripTimeComponent(System.DateTime.Now));
                   
                    _sqlCommand.Parameters.AddWithValue("@WSNAME", personOrCompanyName);
                    _sqlCommand.ExecuteNonQuery();
                    lastPhone = phone;

                }
                // The count covers PHONENUMBERS inserts only, not caller-ID rows.
                _inputRowResults.CountPhoneNumbersAdded = cntRowsAdded;
                _msgLogDetail.AppendFormat(", Phone Numbers: {0}", cntRowsAdded);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Inserts UDF values for the person or company just added. Each non-empty column whose
        /// label names a known UDF is validated against the UDF's SQL type with a 60-character
        /// limit, then turned into a UDFRecord. A record whose constructor throws is logged and
        /// skipped without stopping the row, and one that fails IsValid is also dropped. Each
        /// record gets its own INSERT naming the data column the record reports.
        /// </summary>
        private bool ProcessInputRowUDFs(string entityType)
        {
            try
            {
                DBDetailRecords udfRecords = null;
                if (entityType == WSEntityTypes.Persons)
                {
                    if (_inputRowResults.IDAssignedToPersonAdded <= 0)
                    {
                        return true;
                    }
                    udfRecords = _udfPersonsRecords;
                }
                else if (entityType == WSEntityTypes.Company)
                {
                    if (_inputRowResults.IDAssignedToCompanyAdded <= 0)
                    {
                        return true;
                    }
                    udfRecords = _udfCompanyRecords;
                }
                else
                {
                    throw new Exception("Unexpected Entity Type encountered in ProcessInputRowUDFs()!");
                }

                // Gather UDF info. 
                int cntRowsAdded = 0;
                UDFRecords udfRows = new UDFRecords();

                // Each UDF will need its own SQL Stmt built up (entity ID and UDF name sent in with valid input)...
                StringBuilder SqlCommandColumnNames = new StringBuilder(256);

                // Each Finished SQL Statement will be built and executed as each UDF value is "ready"
                foreach (DBDetailRecord rec in udfRecords)
                {
                    if (!string.IsNullOrEmpty(_dataValuesArray[rec.InputFileFieldPosition]))
                    {
                        if (_udfDefinitions.items.Contains(rec.Label))
                        {

                            // A valid UDF info row was passed in - process...
                            int entityID = 0;
                            if (entityType == WSEntityTypes.Company)
                            {
                                entityID = _inputRowResults.IDAssignedToCompanyAdded;
                            }
                            else
                            {
                                entityID = _inputRowResults.IDAssignedToPersonAdded;
                            }
                            int udfID = _udfDefinitions.items[rec.Label].ID;
                            string udfEntType = _udfDefinitions.items[rec.Label].EntityType;
                            int udfType = _udfDefinitions.items[rec.Label].DataType;

                            string valueOut = null;
                            // Under SkipField a bad number or date-time gives a null value, and
                            // UDFRecord with IsValid then decides whether anything is stored.
                            if (!GetAndValidateDataValue(_udfDefinitions.items[rec.Label].SqlServerDataType(), rec.InputFileFieldPosition, 60, out valueOut))
                            {
                                return false;
                            }

                            UDFRecord udfrow = null;

                            // Create the typed udf record
                            try
                            {
                                udfrow = new UDFRecord(udfID, entityID, udfEntType, udfType, valueOut);
                            }
                            catch (Exception ex)
                            {
                                WSErrLog.ExceptionHandler(ex);
                                continue;
                            }

                            // Did we get a valid udf record - add
                            if (udfrow != null && udfrow.IsValid())
                            {
                                udfRows.Add(udfrow);
                            }
                        }
                    }
                }

                // Don't try ... all columns are NULL...
                if (udfRows.Count <= 0)
                {
                    return true;
                }

                // Clear base stmt for reuse in process loop

                foreach (UDFRecord row in udfRows)
                {
                    SqlCommandColumnNames.Length = 0;
                    string colName = row.DBDataColumnName();
                    // If DBDataColumnName returns C, the text becomes INSERT INTO
                    // UDFDATA(UDFID,UDFENTID,UDFENTITYTYPE,UDFDATATYPE,C), with @C as the matching
                    // parameter.
                    SqlCommandColumnNames.AppendFormat("INSERT INTO UDFDATA(UDFID,UDFENTID,UDFENTITYTYPE,UDFDATATYPE,{0}) VALUES(@UDFID,@UDFENTID,@UDFENTITYTYPE,@UDFDATATYPE,@{0})", colName);
                    _sqlCommand.CommandText = SqlCommandColumnNames.ToString();
                    _sqlCommand.Parameters.Clear();
                    _sqlCommand.Parameters.AddWithValue("@UDFID", SqlHandling.CheckAndHandleDBNulls(row.UDFID));
                    _sqlCommand.Parameters.AddWithValue("@UDFENTID", SqlHandling.CheckAndHandleDBNulls(row.UDFEntID));
                    _sqlCommand.Parameters.AddWithValue("@UDFENTITYTYPE", SqlHandling.CheckAndHandleDBNulls(row.UDFEntityType));
                    _sqlCommand.Parameters.AddWithValue("@UDFDATATYPE", SqlHandling.CheckAndHandleDBNulls(row.UDFDataType));
                    _sqlCommand.Parameters.AddWithValue("@" + colName, SqlHandling.CheckAndHandleDBNulls(row.UDFDataValue));
                    _sqlCommand.ExecuteNonQuery();
                    cntRowsAdded++;
                }
                if (entityType == WSEntityTypes.Persons)
                {
                    _inputRowResults.CountPersonsUDFsAdded = cntRowsAdded;
                    _msgLogDetail.AppendFormat(", Person UDFs: {0}", cntRowsAdded);
                }
                else
                {
                    _inputRowResults.CountCompanyUDFsAdded = cntRowsAdded;
                    _msgLogDetail.AppendFormat(", Company UDFs: {0}", cntRowsAdded);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Stores each non-empty resume-text column as a RESTEXT row for the new person and scans
        /// it for keywords. The first stored document is marked primary with 1 and the rest with 0.
        /// Replica IDs are fetched for all documents before inserting. The stored text is the raw
        /// field, neither validated nor shortened. The logged keyword count is the sum of
        /// GetKWsFromText results, each of which is the collection's running size.
        /// </summary>
        private bool ProcessInputRowResText(ref DBKeyWordItemCollection kwItemCollection)
        {
            try
            {
                // Gather ResText info. 
                int lastActionCnt = 1;
                int cntRowsAdded = 0;
                int totalKWAdded = 0;
                ResTextRecords resTextRows = new ResTextRecords();
                string strSqlStmt = "INSERT INTO RESTEXT (ID,REPLICID,ISPRIMARY,RESTEXT,LASTACTION,FILENAME,CREATE_DATE,UPDATE_DATE,CREATEDBY,UPDATEDBY) VALUES(@ID,@REPLICID,@ISPRIMARY,@RESTEXT,@LASTACTION,@FILENAME,@CREATE_DATE,@UPDATE_DATE,@CREATEDBY,@UPDATEDBY)";

                foreach (DBDetailRecord rec in _resTextPersonsRecords)
                {
                    if (!string.IsNullOrEmpty(_dataValuesArray[rec.InputFileFieldPosition]))
                    {
                        ResTextRecord resTextRow = new ResTextRecord();

                        resTextRow.ID = _inputRowResults.IDAssignedToPersonAdded;
                        // For file in.csv, record 7 and zero-based column 3 this reads: From
                        // WSImport File "in.csv" Row: 7, Column: 3.
                        resTextRow.LastAction = string.Format("From WSImport File \"{0}\" Row: {1}, Column: {2}", this._fileInfoInput.Name, this._inputTotalResults.RecordsRead, rec.InputFileFieldPosition);
                        resTextRow.FileName = this._fileInfoInput.FullName;
                        resTextRow.Createdby = this._loginInfo.UserName;
                        resTextRow.Updatedby = this._loginInfo.UserName;
                        resTextRow.UpdateDate = WSDateTime.StripTimeComponent(System.DateTime.Now);
                        resTextRow.CreateDate = WSDateTime.StripTimeComponent(System.DateTime.Now);


                        // lastActionCnt starts at 1 and drops to 0 after the first document, so it
                        // serves as the primary flag.
                        resTextRow.IsPrimary = lastActionCnt;
                        resTextRow.InputFileFieldPosition = rec.InputFileFieldPosition;
                        if (lastActionCnt == 1)
                        {
                            lastActionCnt = 0;
                        }

                        resTextRows.Add(resTextRow);
                    }
                }

                // Don't try ... all columns are NULL...
                if (resTextRows.Count <= 0)
                {
                    return true;
                }

                // Need Replic IDs to write the records
                foreach (ResTextRecord resTextRow in resTextRows)
                {
                    resTextRow.ReplicID = SqlHandling.GetNewDBEntityID(_connectionString, "REPLIC_ID");
                    if (resTextRow.ReplicID <= 0)
                    {
                        throw new Exception("Failure getting Replic ID for new email record");
                    }
                }


                foreach (ResTextRecord resTextRow in resTextRows)
                {
                    if (resTextRow.ReplicID > 0)
                    {
                        _sqlCommand.CommandText = strSqlStmt;
                        _sqlCommand.Parameters.Clear();
                        _sqlCommand.Parameters.AddWithValue("@ID", SqlHandling.CheckAndHandleDBNulls(resTextRow.ID));
                        _sqlCommand.Parameters.AddWithValue("@REPLICID", SqlHandling.CheckAndHandleDBNulls(resTextRow.ReplicID));
                        _sqlCommand.Parameters.AddWithValue("@ISPRIMARY", SqlHandling.CheckAndHandleDBNulls(resTextRow.IsPrimary));
                        _sqlCommand.Parameters.AddWithValue("@RESTEXT", SqlHandling.CheckAndHandleDBNulls(this._dataValuesArray[resTextRow.InputFileFieldPosition]));
                        _sqlCommand.Parameters.AddWithValue("@LASTACTION", SqlHandling.CheckAndHandleDBNulls(resTextRow.LastAction));
                        _sqlCommand.Parameters.AddWithValue("@FILENAME", SqlHandling.CheckAndHandleDBNulls(resTextRow.FileName));
                        _sqlCommand.Parameters.AddWithValue("@CREATE_DATE", SqlHandling.CheckAndHandleDBNulls(resTextRow.CreateDate));
                        _sqlCommand.Parameters.AddWithValue("@UPDATE_DATE", SqlHandling.CheckAndHandleDBNulls(resTextRow.UpdateDate));
                        _sqlCommand.Parameters.AddWithValue("@CREATEDBY", SqlHandling.CheckAndHandleDBNulls(resTextRow.Createdby));
                        _sqlCommand.Parameters.AddWithValue("@UPDATEDBY", SqlHandling.CheckAndHandleDBNulls(resTextRow.Updatedby));

                        _sqlCommand.ExecuteNonQuery();
                        cntRowsAdded++;
                        // Keywords are pulled after the insert, using the person ID, into the
                        // collection that SaveKeyWords writes later.
                        totalKWAdded += GetKWsFromText(ref this._dataValuesArray[resTextRow.InputFileFieldPosition], ref kwItemCollection, resTextRow.ID);
                    }
                }
                _inputRowResults.CountRestextDocumentsAdded = cntRowsAdded;
                _inputRowResults.CountRestextKeyWordsAdded = totalKWAdded;
                _msgLogDetail.AppendFormat(", WSResume Documents: {0}, Key Words: {1}", cntRowsAdded, totalKWAdded);
                return true;
            }

            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
        }
    #endregion

    #region -- Row processing main switch  
        /// <summary>
        /// Runs one input row through every step and ends its transaction. A valid person is
        /// checked for duplicates before this row's transaction is started. Then come the person
        /// insert and the company insert, and, only if something was added, the detail tables for
        /// each new ID. Any step that returns false leaves rowProcOk false, and the finally block
        /// rolls back the open transaction; success commits it. Exceptions are logged and rethrown
        /// after the same rollback.
        /// </summary>
        private bool ProcessInputRowMain()
        {
            bool rowProcOk = false;
            try
            {
                if (ValidPersonsNameInRowCheckOk())
                {
                    // Don't worry with the company if persons fails....
                    if (!DuplicatePersonsCheckOk())
                    {
                        // Added straight to the totals, because row results reach the totals only
                        // on commit.
                        _inputTotalResults.RowResults.CountPersonsSkippedDuplicates++;
                        return rowProcOk;
                    }

                    // Begin the transaction here - so that the look up can "see" the 
                    //  company that may be added in this step by ProcessInputRowCompany
                    SqlTransactionStart();
                    if (!ProcessInputRowPersons())
                    {
                        return rowProcOk;
                    }
                }
                else
                {
                    // Without a valid person, the row goes on only when company processing is on.
                    if (!_importProcessingOptions.ProcessFileForCompanies)
                    {
                        return rowProcOk;
                    }
                }

                // Start transaction if not yet begun (could be company only processing)...
                if (!SqlTransactionInProcess() )
                {                
                    // Rows that did not start a transaction above start one here when none is in
                    // process.
                    SqlTransactionStart();
                }
                if (!ProcessInputRowCompany())
                {
                    return rowProcOk;
                }

                // See what actually did happen (if any)...
                if (_inputRowResults.CountPersonsAddedToDatabase <= 0
                    && _inputRowResults.CountCompaniesAddedToDatabase <= 0
                    )
                {
                    // A row that added neither a person nor a company returns false, so the
                    // finally block rolls it back and the caller may write it to the skipped-rows
                    // file.
                    return rowProcOk;
                }

                // The keyword collections are emptied for each row, so one row's keywords never
                // reach another row's IDs.
                _kwPerKeyItemCollectionAll.Clear();
                _kwComKeyItemCollectionAll.Clear();

                // Process Additional Email/Phone/Restext/UDF tables for positive Add Persons with positive IDs
                if (_inputRowResults.IDAssignedToPersonAdded > 0)
                {
                    // Person details run in this order: emails, phones, UDFs, resume text (which
                    // also gathers keywords), keyword columns, then saving the gathered keywords.
                    if (!ProcessInputRowEmailAddresses())
                    {
                        return rowProcOk;
                    }
                    if (!ProcessInputRowPhoneNumbers(WSEntityTypes.Persons))
                    {
                        return rowProcOk;
                    }
                    if (!ProcessInputRowUDFs(WSEntityTypes.Persons))
                    {
                        return rowProcOk;
                    }
                    if (!ProcessInputRowResText(ref _kwPerKeyItemCollectionAll))
                    {
                        return rowProcOk;
                    }
                    if (!GetKWsFromColumns(ref _perKeyWordRecords, ref _kwPerKeyItemCollectionAll))
                    {
                        return rowProcOk;
                    }

                    if (_kwPerKeyItemCollectionAll.Count > 0)
                    {
                        if (!SaveKeyWords(ref _kwPerKeyItemCollectionAll, "PERKEY", _inputRowResults.IDAssignedToPersonAdded.ToString()))
                        {
                            return rowProcOk;
                        }
                    }
                }

                // Process Additional phone/UDF tables for positive Add Company with positive ID
                if (_inputRowResults.IDAssignedToCompanyAdded > 0)
                {
                    // Company details have no email or resume text, and company keywords come only
                    // from COMKEY columns.
                    if (!ProcessInputRowPhoneNumbers(WSEntityTypes.Company))
                    {
                        return rowProcOk;
                    }
                    if (!ProcessInputRowUDFs(WSEntityTypes.Company))
                    {
                        return rowProcOk;
                    }
                    if (!GetKWsFromColumns(ref _comKeyWordRecords, ref _kwComKeyItemCollectionAll))
                    {
                        return rowProcOk;
                    }

                    if (_kwComKeyItemCollectionAll.Count > 0)
                    {
                        if (!SaveKeyWords(ref _kwComKeyItemCollectionAll, "COMKEY", _inputRowResults.IDAssignedToCompanyAdded.ToString()))
                        {
                            return rowProcOk;
                        }
                    }
                }

                // A cancel request that arrives during the row leaves rowProcOk false, so even a
                // fully inserted row is rolled back.
                if (CancellationPending())
                {
                    // Cancelled - transaction is rolled back below
                }
                else
                {
                    rowProcOk = true;
                }

                return rowProcOk;

            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                throw ex;
            }
            finally
            {
                //  If this transaction is still in process, commit when row processing was successful,
                //  otherwise roll back.
                if (SqlTransactionInProcess())
                {
                    // Commit or rollback is decided here on every exit path, including early
                    // returns and exceptions.
                    if (rowProcOk)
                    {
                        SqlTransactionCommit();
                    }
                    else
                    {
                        SqlTransactionRollback();
                    }
                }
                else
                {
                    _msgLogDetail.AppendFormat(".  No action taken.\r\n");
                }
            }
        }
    #endregion
    #region -- Main public file check and file processing

        /// <summary>
        /// Previews a file. It applies the options, opens the file with the CSV settings, maps the
        /// headers, reads the first data row and fills displayItems from it. Problems the user can
        /// fix (no file name, missing file, no headers, count mismatch) return false with
        /// errorMessage set. Any exception is logged and its message returned the same way. The
        /// header mapping stays in the fields after the call.
        /// </summary>
        public bool CheckFileAndGetColumnDisplayInfoCSV(string fileName, ImportProcessingOptions importProcessingOptions, ref ColumnDisplayItems displayItems, ref string errorMessage)
        {
            _importProcessingOptions = importProcessingOptions;

            try
            {
                errorMessage = string.Empty;
                _inputRowResults.Clear();

                if (string.IsNullOrEmpty(fileName))
                {
                    errorMessage = "Please select a file!";
                    return false;
                }
                if (!System.IO.File.Exists(fileName))
                {
                    errorMessage = "File does not exist!";
                    return false;
                }

                // The true argument tells the reader that the first line holds the headers; the
                // remaining arguments come from the CSV settings in the options.
                using (CsvReader csv = new CsvReader(new StreamReader(fileName, Encoding.Default), true, _importProcessingOptions.CsvDelimiter, _importProcessingOptions.CsvQuote, _importProcessingOptions.CsvEscape, _importProcessingOptions.CsvComment, _importProcessingOptions.CsvTrimSpaces, _importProcessingOptions.CsvBufferSize))
                {
                    int fCountProper = csv.FieldCount;
                    if (!csv.HasHeaders)
                    {
                        errorMessage = "No column headers found in file!";
                        return false;
                    }

                    _columnHeaders = csv.GetFieldHeaders();

                    // Now Store and Display the headers.
                    int headersCountProper = this.ProcessColumnHeaders();
                    // ProcessColumnHeaders returns the header count, so this compares the header
                    // count with the reader's field count.
                    if (fCountProper != headersCountProper)
                    {
                        errorMessage = string.Format("Field count ({0}) differs from count found in ProcessColumnHeaders ({1})!", fCountProper.ToString(), headersCountProper.ToString());
                        return false;
                    }

                    // Indicator if first data row is properly "lined up" with column headers...
                    bool columnCountAgreement = true;

                    // Now, process, check .... write to the column display values...
                    csv.ReadNextRecord();
                    // The array is sized from the reader's field count and filled from the first
                    // data record.
                    _dataValuesArray = new string[fCountProper];
                    csv.CopyCurrentRecordTo(_dataValuesArray);

                    // Get results "outside" - Caller shouldn't allow bad proper/header alignment 
                    if (headersCountProper != _dataValuesArray.Length)
                    {
                        errorMessage = string.Format("Column header count({0}) does not equal first row data field count({1})!", headersCountProper.ToString(), _dataValuesArray.Length.ToString());
                        columnCountAgreement = false;
                    }

                    GetDataIntoColumnDisplayItems();
                    // The caller receives the shared _columnDisplayItems instance, which later
                    // previews or duplicate checks rebuild in place.
                    displayItems = _columnDisplayItems;

                    return columnCountAgreement;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                errorMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Runs the import without a worker, so there are no progress reports, no cancellation and
        /// no duplicate-display events. The inserted-ID lists are local and discarded, and the log
        /// text built during the import is returned through msgLogDetail.
        /// </summary>
        public InputTotalResults ImportFileCSV(string fileName, ImportProcessingOptions importProcessingOptions, ref string msgLogDetail)
        {
            List<int> idsPersonsInserted = new List<int>();
            List<int> idsCompaniesInserted = new List<int>();

            InputTotalResults importResults = ImportFileCSVBackground(fileName, importProcessingOptions, ref idsPersonsInserted, ref idsCompaniesInserted, null, null);
            msgLogDetail = _msgLogDetail.ToString();
            return importResults;
        }

        /// <summary>
        /// Imports the csv file, optionally reporting progress through a background worker.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="importProcessingOptions"></param>
        /// <param name="idsPersonsInserted"></param>
        /// <param name="idsCompaniesInserted"></param>
        /// <param name="worker"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public InputTotalResults ImportFileCSVBackground(string fileName, ImportProcessingOptions importProcessingOptions, ref List<int> idsPersonsInserted, ref List<int> idsCompaniesInserted, BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Runs the whole import. It validates the inputs, logs in through WSProcWrapper, opens
            // the CSV, maps and checks the headers, and opens one connection. Rows are then
            // processed until the end of the file, a cancel request or a recorded error, each in
            // its own ProcessInputRowMain call. Errors are caught here and reported through the
            // returned totals instead of being thrown. The finally block writes the log, releases
            // the SQL objects and calls WSProcWrapper.CloseWSParseDLL.
            _importProcessingOptions = importProcessingOptions;

            // The caller's lists are kept by reference, so committed IDs appear in them as each
            // row commits.
            _idsPersonsInserted = idsPersonsInserted;
            _idsCompaniesInserted = idsCompaniesInserted;            
            _worker = worker;
            // Fresh totals for this call, filled by both the row loop and the catch block.
            _inputTotalResults = new InputTotalResults();

            StringBuilder initialMessages = new StringBuilder(512);
            StringBuilder finalMessages = new StringBuilder(512);

            try
            {
                // Cleared so that a message left from an earlier import does not stop this one
                // after its first row.
                SetLastErrorMessage(string.Empty);
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new Exception("Please select an existing file!");
                }
                if (!System.IO.File.Exists(fileName))
                {
                    throw new Exception("File not found!");
                }

                if (importProcessingOptions == null)
                {
                    throw new Exception("Import Processing Options Required.");
                }

                _fileInfoInput = new FileInfo(fileName);
                // Reset so this import starts its own skipped-rows file.
                _fileInfoSkipped = null;

                // Start/copy processing
                WSCommon.LoginDataStruct loginCopy = (WSCommon.LoginDataStruct)_loginInfo.Clone();
                // A cloned login goes to WSParseLogin by reference. A non-zero return code aborts
                // before the file is opened.
                int rc = WSProcWrapper.WSParseLogin(ref loginCopy);
                if (rc != 0)
                {
                    throw new Exception("Unable to Initialize/Login WSParse.dll (" + rc.ToString() + ")");
                }

                using (LumenWorks.Framework.IO.Csv.CsvReader csv = new CsvReader(new StreamReader(fileName, Encoding.Default), true, _importProcessingOptions.CsvDelimiter, _importProcessingOptions.CsvQuote, _importProcessingOptions.CsvEscape, _importProcessingOptions.CsvComment, _importProcessingOptions.CsvTrimSpaces, _importProcessingOptions.CsvBufferSize))
                {
                    // Missing fields become null - checked per row
                    csv.MissingFieldAction = MissingFieldAction.ReplaceByNull;
                    // With ReplaceByNull set above, short rows carry nulls instead of failing in
                    // the reader, and FieldCountAndMissingFieldCheckOk rejects them one row at a
                    // time.
                    int fieldCountProper = csv.FieldCount;
                    if (!csv.HasHeaders)
                    {
                        throw new Exception("No column headers found in file!");
                    }
                    // A field count of 0 or 1 stops the import, with a message pointing to the CSV
                    // settings.
                    if (fieldCountProper <= 1)
                    {
                        throw new Exception(string.Format("Invalid field count ({0}) indicates a possible problem with the CSV input file's formatting or the CSV file settings on the \"Advanced Settings\" form.", fieldCountProper.ToString()));
                    }

                    _columnHeaders = csv.GetFieldHeaders();
                    if (_columnHeaders.Length <= 1)
                    {
                        throw new Exception(string.Format("Invalid column header count ({0}) indicates a possible problem with the CSV input file's formatting or the CSV file settings on the \"Advanced Settings\" form.", _columnHeaders.Length));
                    }

                    // Allocated once and refilled by CopyCurrentRecordTo for each row.
                    _dataValuesArray = new string[fieldCountProper];

                    int headersCountProper = this.ProcessColumnHeaders();
                    if (fieldCountProper != headersCountProper)
                    {
                        throw new Exception(string.Format("Field count ({0}) differs from count found in ProcessColumnHeaders ({1})!", fieldCountProper.ToString(), headersCountProper.ToString()));
                    }

                    // These checks use the options as passed in and the columns found in the
                    // headers.
                    if (_importProcessingOptions.ProcessFileForPersons && _personsInsertColumns.Count <= 0)
                    {
                        throw new Exception("Input file does not contain any PERSONS table columns!");
                    }

                    // These checks look at the columns mapped from the file, so the file must
                    // hold the required column.
                    if (_importProcessingOptions.ProcessFileForPersons && !_personsInsertColumns.Contains("LASTNAME"))
                    {
                        throw new Exception("Input file does not contain the required Person's Last Name (LASTNAME) column!");
                    }

                    if (_importProcessingOptions.ProcessFileForCompanies && _companyInsertColumns.Count <= 0)
                    {
                        throw new Exception("Input file does not contain any COMPANY table columns!");
                    }

                    if (_importProcessingOptions.ProcessFileForCompanies && !_companyInsertColumns.Contains("NAME"))
                    {
                        throw new Exception("Input file does not contain the required Company Name (COMNAME) column!");
                    }

                    // The log is emptied only now, after the file and headers have passed their
                    // checks.
                    _msgLogDetail.Length = 0;
                    initialMessages.AppendFormat("\r\n\r\n{0}: User {1} beginning import into Database {2} of file: {3}\r\n",
                                                 System.DateTime.Now.ToString(),
                                                 loginCopy.UserName,
                                                 loginCopy.Database,
                                                 fileName);
                    initialMessages.AppendFormat("\r\n{0}\r\n\r\n", this._importProcessingOptions.ToString());
                    // For files flagged during the header pass, both processing options are forced
                    // on. The column checks above used the options as they were before this.
                    if (this._blIsBroadlookFile)
                    {
                        // Broadlook files are processed for BOTH contacts and companies
                        this._importProcessingOptions.ProcessFileForCompanies = true;
                        this._importProcessingOptions.ProcessFileForPersons = true;
                        initialMessages.Append("Input is a Broadlook import file.\r\n\r\n");
                    }

                    // One connection serves the whole file, and its connection string is kept in
                    // the totals.
                    _sqlConnection = new SqlConnection(_connectionString);
                    _inputTotalResults.SqlConnectionUsedForImport = _sqlConnection.ConnectionString;
                    _sqlConnection.Open();
                    _sqlCommand = new SqlCommand();
                    _sqlCommand.Connection = _sqlConnection;
                    _sqlCommand.CommandType = CommandType.Text;
                    _sqlCommand.CommandTimeout = this._commandTimeout;

                    // Cancellation is tested before each read and again after each processed row.
                    while (csv.ReadNextRecord() && (!CancellationPending()))
                    {
                        // Clear row-level processing results and inc. row counter
                        this._inputRowResults.Clear();
                        // Every record read is counted, including ones later rejected by the field
                        // check.
                        this._inputTotalResults.RecordsRead++;

                        csv.CopyCurrentRecordTo(_dataValuesArray);
                        // The record number opens the row's log line, padded to four digits: 7
                        // logs as 0007, while 12345 stays as it is.
                        _msgLogDetail.AppendFormat("{0:D4}", _inputTotalResults.RecordsRead);

                        if (this._blIsBroadlookFile)
                        {
                            // Flagged rows log the company temp ID when it is present, otherwise
                            // the contact temp ID.
                            if (this.IsCurrentRowForBroadlookCompany())
                            {
                                _msgLogDetail.AppendFormat(" TempComID: {0}", this._dataValuesArray[this._blTempIDCompanyColumnPosition]);
                            }
                            else
                            {
                                _msgLogDetail.AppendFormat(" TempPerID: {0}", this._dataValuesArray[this._blTempIDContactColumnPosition]);
                            }
                        }

                        // Skip a short/null row
                        if (this.FieldCountAndMissingFieldCheckOk())
                        {
                            // If a cancel is pending after the row, the loop breaks before the
                            // skipped-row write and before the progress report for this row.
                            bool processCurrentRowResults = this.ProcessInputRowMain();

                            // Check cancellation (only used so far by background worker)
                            if (this.CancellationPending())
                            {
                                // "Final"/total message is controlled by the caller.
                                break;
                            }

                            // Write raw data to skipped rows file, if rows are skipped and this feature is enabled.
                            if (!processCurrentRowResults)
                            {
                                if (_importProcessingOptions.WriteSkippedRowsToFile)
                                {
                                    // Build the raw input line into builder with delimiters and quotes
                                    StringBuilder rawRowData = new StringBuilder(4196);
                                    // First is special, the loop handles the rest
                                    rawRowData.AppendFormat("{0}{1}{0}", csv.Quote, csv[0]);
                                    // Every field is wrapped in the reader's quote character and
                                    // joined by its delimiter, so fields a and b with ',' and '"'
                                    // give "a","b".
                                    for (int i = 1; i < csv.FieldCount; i++)
                                    {
                                        rawRowData.AppendFormat("{0}{1}{2}{1}", csv.Delimiter, csv.Quote, csv[i]);
                                    }
                                    this.WriteRawDataToSkippedRowFile(rawRowData.ToString(), csv.Delimiter);

                                    // Write stats
                                    if (_fileInfoSkipped != null)
                                    {
                                        // The path and count are updated only after the file has
                                        // been written.
                                        _inputTotalResults.SkippedFilePathName =  _fileInfoSkipped.FullName;
                                        _inputTotalResults.RecordsWrittenToSkippedFile++;
                                    }
                                }
                            }

                            // Report rows processed
                            if (_worker != null)
                            {
                                // Progress reports the number of records read so far. After this,
                                // a last error recorded during the row without being thrown also
                                // stops the loop, so no further rows are written.
                                int rowsProcessed = _inputTotalResults.RecordsRead;
                                _worker.ReportProgress(ProgressChangedType.RecordCount, rowsProcessed);
                            }

                            // Break on row critical error
                            if (!String.IsNullOrEmpty(_lastErrorMessage))
                            {
                                // Cancel (do not write any more rows to the database)
                                break;
                            }
                        }
                    }

                    // Cancellation gets its own summary, and the totals still cover the rows
                    // processed before the stop.
                    if (CancellationPending())
                    {
                        _inputTotalResults.LastErrorMessage = "Processing cancelled by user!";
                        finalMessages.AppendFormat("\r\n{0}\r\n", _inputTotalResults.LastErrorMessage);
                        finalMessages.AppendFormat("\r\nProcessing Results to Cancellation Point:\r\n{0}", _inputTotalResults.ToString());
                        finalMessages.AppendFormat("\r\n{0}: Processing ended unexpectedly for file {1}.  {2} records read.\r\n",
                                                   System.DateTime.Now.ToString(),
                                                   fileName,
                                                   _inputTotalResults.RecordsRead.ToString());
                    }
                    else
                    {
                        finalMessages.AppendFormat("\r\nProcessing Result Totals:\r\n{0}", _inputTotalResults.ToString());
                        finalMessages.AppendFormat("\r\n{0}: End of file {1} has been reached.  {2} records read.\r\n",
                                                   System.DateTime.Now.ToString(),
                                                   fileName,
                                                   _inputTotalResults.RecordsRead.ToString());
                    }

                    // Dispose is called inside the using block, which disposes the reader again on
                    // exit.
                    csv.Dispose();
                }

                return _inputTotalResults;
            }   // try block for action
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                finalMessages.AppendFormat("\r\nProcessing Results to Halting Point:\r\n{0}", _inputTotalResults.ToString());
                finalMessages.AppendFormat("\r\n{0}: Processing ended unexpectedly for file {1}.  {2} records read.\r\n",
                                             System.DateTime.Now.ToString(),
                                             fileName,
                                             _inputTotalResults.RecordsRead.ToString());

                try
                {
                    // Rolls back the last transaction if one exists. A failure here is swallowed
                    // because the import has already failed.
                    if ((this._sqlTransaction != null) && (this._sqlConnection != null))
                    {
                        this._sqlTransaction.Rollback();
                    }
                }
                catch
                {
                    // Already in error - can't do anything with a transaction rollback error
                }

                // The caller learns of the failure from LastErrorMessage in the returned totals,
                // not from an exception.
                _inputTotalResults.LastErrorMessage = _lastErrorMessage;
                return _inputTotalResults;
            }
            finally
            {

                // The three builders go to the log file in a single write: the start banner, the
                // row details and the final summary.
                _wsProcLog.WriteMsgToLogFile(string.Format("{0}{1}{2}", initialMessages.ToString(), _msgLogDetail.ToString(), finalMessages.ToString()));
                
                // Each SQL object is disposed and set to null so the next import creates fresh
                // ones.
                if (_sqlTransaction != null )
                {
                    _sqlTransaction.Dispose();
                    _sqlTransaction = null;
                }
                if (_sqlCommand != null )
                {
                    _sqlCommand.Dispose();
                    _sqlCommand = null;
                }
                if (_sqlConnection != null )
                {
                    _sqlConnection.Close();
                    _sqlConnection.Dispose();
                    _sqlConnection = null;
                    
                }

                // Called on every exit as the counterpart of the WSParseLogin call above, even
                // when the import failed before logging in.
                WSProcWrapper.CloseWSParseDLL();
            }
        }        

    }
    #endregion


}
