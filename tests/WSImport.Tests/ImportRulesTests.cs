/*
 * Checks how the importer reacts to each kind of bad input under each option value. It also covers
 * company imports, file format settings, files with BLTempID columns, required columns and the
 * synchronous entry point. Most tests import the same one-row file several times in a row. They
 * set PersonsDupCheckWhen to "Always" so that later runs aren't stopped by the row an earlier run
 * added. Each cancelling run must leave the person count as the earlier runs left it.
 */
using System;
using System.IO;
using System.Linq;
using IxroDor.Importer;
using Xunit;

namespace WSImport.Tests
{
    public class ImportRulesTests
    {
        public ImportRulesTests() { Db.Reset(); }

        /// <summary>
        /// Wraps the shared helper and drops the lists of added IDs.
        /// </summary>
        private static InputTotalResults Import(string file, ImportProcessingOptions options)
        {
            return ImportPersonsTests.Import(file, options, out _, out _);
        }

        [Fact]
        public void CompaniesAreAddedWithTheirDetailRowsAndDuplicateNamesFollowTheOption()
        {
            Db.Execute("INSERT INTO COMPANY (ID, NAME) VALUES (42, 'Acme')");
            string file = Db.CsvFile("COMNAME,COMZIP,COMPHONE,COMUDFREVENUE,COMKEY1,COMNOTES",
                                     "Acme,2134,(508) 555-0000,10,SQL,Old",
                                     "Globex,2134,(508) 555-4321,1234.5,payroll,Big client");
            // Company duplicates use the default check here, which skips the file's first row
            // because a company of that name exists.
            ImportProcessingOptions never = new ImportProcessingOptions { ProcessFileForPersons = false, ProcessFileForCompanies = true };

            InputTotalResults results = Import(file, never);

            Assert.True(string.IsNullOrEmpty(results.LastErrorMessage), results.LastErrorMessage);
            Assert.Equal(1, results.RowResults.CountCompaniesAddedToDatabase);
            // Company 42 keeps its own empty columns, since the skipped row writes nothing. The
            // second row's ZIP 2134 is stored padded to five digits as 02134.
            Assert.Equal(new[] { "42|Acme|||", "501|Globex|02134|Active|Big client" }, Db.Rows("SELECT ID, NAME, ZIP, STATUS, NOTES FROM COMPANY ORDER BY ID"));
            Assert.Equal(new[] { "501|$COM$|2|508|5554321" }, Db.Rows("SELECT ID, ENTITYTYPE, NUMBERTYPE, AREACODE, LOCALNUMBER FROM PHONENUMBERS"));
            Assert.Equal(new[] { "501|Globex|$COM$|5085554321" }, Db.Rows("SELECT ID, WSNAME, ENTITYTYPE, CALLERIDNUMBER FROM CALLERIDLOOKUP"));
            // REVENUE is UDF 3, a company UDF, and its value reads back with four decimal places.
            Assert.Equal(new[] { "3|501|$COM$|1234.5000" }, Db.Rows("SELECT UDFID, UDFENTID, UDFENTITYTYPE, UDFDECIMAL FROM UDFDATA"));
            // "payroll" is stored in the dictionary's case, and the first row's SQL keyword went
            // with the skipped row.
            Assert.Equal(new[] { "501|PAYROLL" }, Db.Rows("SELECT ID, KW FROM COMKEY"));

            Import(file, new ImportProcessingOptions { ProcessFileForPersons = false, ProcessFileForCompanies = true, CompanyDupCheckWhen = "Always" });
            // With "Always" the first row is added a second time, beside company 42.
            Assert.Equal(2, (int)Db.Scalar("SELECT COUNT(*) FROM COMPANY WHERE NAME = 'Acme'"));
        }

        [Fact]
        public void ValueTooLongIsTruncatedSkipsTheRowOrCancels()
        {
            // 35 characters, five over the 30 allowed for LASTNAME.
            string longName = new string('x', 35);
            string file = Db.CsvFile("LASTNAME,FIRSTNAME", longName + ",Jane");

            Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnMaxLenExceeded = MaxLenExceededAction.TruncateField });
            Assert.Equal(new[] { new string('x', 30) }, Db.Rows("SELECT LASTNAME FROM PERSONS"));

            Assert.Equal(1, Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnMaxLenExceeded = MaxLenExceededAction.SkipRecord }).RecordsWrittenToSkippedFile);
            InputTotalResults cancelled = Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnMaxLenExceeded = MaxLenExceededAction.CancelProcessing });
            // Rows are counted from 1 after the header, and columns from 0.
            Assert.Contains("Maximum string length of 30 exceeded Row 1, column 0 (LASTNAME)", cancelled.LastErrorMessage);
            // Only the truncated row from the first run remains; the skipping and cancelling runs
            // add nothing.
            Assert.Equal(1, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS"));
        }

        [Fact]
        public void BadNumberSkipsTheFieldOrTheRowOrCancels()
        {
            string file = Db.CsvFile("LASTNAME,REQ_SALARY", "Smith,lots");

            Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnInvalidNumber = InvalidNumberAction.SkipField });
            // SkipField drops the bad value but still adds the row, and REQ_SALARY reads back as
            // 0.
            Assert.Equal(new[] { "Smith|0" }, Db.Rows("SELECT LASTNAME, REQ_SALARY FROM PERSONS"));

            Assert.Equal(1, Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnInvalidNumber = InvalidNumberAction.SkipRecord }).RecordsWrittenToSkippedFile);
            InputTotalResults cancelled = Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnInvalidNumber = InvalidNumberAction.CancelProcessing });
            Assert.Contains("Bad Number in column 1 \"REQ_SALARY\" Row 1, value: \"lots\"", cancelled.LastErrorMessage);
            Assert.Equal(1, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS"));
        }

        [Fact]
        public void BadDateSkipsTheFieldOrTheRowOrCancels()
        {
            string file = Db.CsvFile("LASTNAME,UPDATE_DATE", "Smith,someday");

            Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnInvalidDateTime = InvalidDateTimeAction.SkipField });
            // With the bad date dropped, UPDATE_DATE holds today's date.
            Assert.Equal(DateTime.Today, (DateTime)Db.Scalar("SELECT UPDATE_DATE FROM PERSONS"));

            Assert.Equal(1, Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnInvalidDateTime = InvalidDateTimeAction.SkipRecord }).RecordsWrittenToSkippedFile);
            InputTotalResults cancelled = Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnInvalidDateTime = InvalidDateTimeAction.CancelProcessing });
            Assert.Contains("Bad DateTime in column 1 \"UPDATE_DATE\" Row 1, value: \"someday\"", cancelled.LastErrorMessage);
            Assert.Equal(1, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS"));
        }

        [Fact]
        public void KeywordNotInTheDictionarySkipsTheRowOrTheKeywordOrCancels()
        {
            string file = Db.CsvFile("LASTNAME,PERKEY1,PERKEY2", "Smith,cobol,java");

            // Runs first, while PERSONS is still empty, so the count below can be 0.
            Assert.Equal(1, Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnKeyWordNotFound = KeyWordNotInDictAction.SkipRecord }).RecordsWrittenToSkippedFile);
            Assert.Equal(0, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS"));

            Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnKeyWordNotFound = KeyWordNotInDictAction.SkipKeyWord });
            // SkipKeyWord drops the unknown keyword but keeps the person and JAVA, stored upper
            // case.
            Assert.Equal(new[] { "JAVA" }, Db.Rows("SELECT KW FROM PERKEY"));

            InputTotalResults cancelled = Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always", OnKeyWordNotFound = KeyWordNotInDictAction.CancelProcessing });
            // The keyword appears upper-cased in the message.
            Assert.Contains("Key Word \"COBOL\" not in Dict - Row 1, column 1 (PERKEY1)", cancelled.LastErrorMessage);
            Assert.Equal(1, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS"));
        }

        [Fact]
        public void FileFormatOptionsAreReadAsSet()
        {
            // Single quotes wrap values, and a backslash escapes one inside them. The third value
            // holds a CRLF inside its quotes, so it spans two lines of the file.
            string file = Db.CsvFile("LASTNAME\tFIRSTNAME\tNOTES", "# not a person", "'O\\'Brien'\tPat\t'two\r\nlines, one note'", "\tNobody\tx");
            ImportProcessingOptions options = new ImportProcessingOptions
            {
                CsvDelimiter = '\t', CsvQuote = '\'', CsvEscape = '\\', CsvComment = '#', WriteSkippedRowsToFile = false
            };

            InputTotalResults results = Import(file, options);

            Assert.True(string.IsNullOrEmpty(results.LastErrorMessage), results.LastErrorMessage);
            // The comment line isn't counted. The two records read are the quoted row and the row
            // with no last name.
            Assert.Equal(2, results.RecordsRead);
            Assert.Equal(new[] { "O'Brien|Pat|two\r\nlines, one note" }, Db.Rows("SELECT LASTNAME, FIRSTNAME, NOTES FROM PERSONS"));
            // The row without a last name is dropped with no skipped file written, so the folder
            // still holds only the input CSV.
            Assert.Null(results.SkippedFilePathName);
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(file)));
        }

        [Fact]
        public void BroadlookFilesAddBothCompaniesAndContacts()
        {
            // The first row carries only a company ID, and the second carries a contact ID with
            // the same company name.
            string file = Db.CsvFile("BLTempIDContact,BLTempIDCompany,LASTNAME,FIRSTNAME,COMNAME",
                                     ",C1,,,Initech", "P1,,Smith,Jane,Initech");
            ColumnDisplayItems items = null;
            string message = null;
            Assert.True(new FileImporter(Db.Login).CheckFileAndGetColumnDisplayInfoCSV(file, new ImportProcessingOptions(), ref items, ref message), message);
            // Both BLTempID columns are recognised in the preview.
            Assert.DoesNotContain(items.Cast<ColumnDisplayItem>(), item => item.DBTableName == "Not Found");

            InputTotalResults results = Import(file, new ImportProcessingOptions());

            Assert.True(string.IsNullOrEmpty(results.LastErrorMessage), results.LastErrorMessage);
            Assert.Equal(new[] { "501|Initech" }, Db.Rows("SELECT ID, NAME FROM COMPANY"));
            // The company is created once, as 501, and the contact row links to it.
            Assert.Equal(new[] { "101|Smith|501" }, Db.Rows("SELECT ID, LASTNAME, COMID FROM PERSONS"));
        }

        [Fact]
        public void RequiredColumnsAreTheFilesOwn()
        {
            // Each check fails the run before any row is written, as the count below shows.
            Assert.Equal("Input file does not contain the required Person's Last Name (LASTNAME) column!",
                         Import(Db.CsvFile("FIRSTNAME,ZIP", "Jane,02134"), new ImportProcessingOptions()).LastErrorMessage);
            Assert.Equal("Input file does not contain the required Company Name (COMNAME) column!",
                         Import(Db.CsvFile("LASTNAME,COMZIP", "Smith,02134"), new ImportProcessingOptions { ProcessFileForPersons = false, ProcessFileForCompanies = true }).LastErrorMessage);
            Assert.Equal(0, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS") + (int)Db.Scalar("SELECT COUNT(*) FROM COMPANY"));

            // Without FIRSTNAME the duplicate check and the caller ID name use the last name alone.
            Db.Execute("INSERT INTO PERSONS (ID, LASTNAME) VALUES (1, 'Smith')");
            // The seeded row got ID 1 directly, leaving the counter at 100. The file's second row
            // therefore becomes 101, while the first is skipped as a duplicate of the seeded last
            // name.
            InputTotalResults results = Import(Db.CsvFile("LASTNAME,PHONE", "Smith,617-555-1111", "Jones,617-555-2222"), new ImportProcessingOptions());
            Assert.Equal(1, results.RowResults.CountPersonsSkippedDuplicates);
            Assert.Equal(new[] { "101|Jones|6175552222" }, Db.Rows("SELECT ID, WSNAME, CALLERIDNUMBER FROM CALLERIDLOOKUP"));
        }

        [Fact]
        public void SynchronousImportReturnsTotalsAndTheLog()
        {
            string log = null, message = null;
            ColumnDisplayItems items = null;
            string file = Db.CsvFile("LASTNAME,FIRSTNAME,NOTES", "Smith,Jane,Met at the fair");
            FileImporter importer = new FileImporter(Db.Login);
            Assert.True(importer.CheckFileAndGetColumnDisplayInfoCSV(file, new ImportProcessingOptions(), ref items, ref message), message);
            // ImportFileCSV returns the processing log text through the ref argument.
            InputTotalResults results = importer.ImportFileCSV(file, new ImportProcessingOptions(), ref log);

            Assert.Equal(1, results.RowResults.CountPersonsAddedToDatabase);
            // The log line for a row adds the new person's ID after the quoted name.
            Assert.Contains("0001 \"Smith, Jane\" ID# 101", log);
            Assert.Contains("Transaction Committed.", log);
            Assert.Equal("Met at the fair", Db.Scalar("SELECT NOTES FROM PERSONS"));
        }
    }
}
