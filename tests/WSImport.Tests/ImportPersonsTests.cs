/*
 * Drives the CSV importer end to end against the reset database and checks what lands in each
 * table. Every test builds a CSV with Db.CsvFile and runs it through the static Import helper,
 * which the rules tests reuse. It then compares the totals and the Db.Rows output with exact
 * strings. Because Db.Reset runs in the constructor, IDs start at 101 for persons and 501 for
 * companies in each test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using IxroDor.Importer;
using Xunit;

namespace WSImport.Tests
{
    public class ImportPersonsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the database is reset before every one.
        /// </summary>
        public ImportPersonsTests() { Db.Reset(); }

        internal static InputTotalResults Import(string file, ImportProcessingOptions options, out List<int> persons, out List<int> companies)
        {
            persons = new List<int>();
            companies = new List<int>();
            // The two lists are passed by reference and come back holding the IDs of the persons
            // and companies the run added.
            return new FileImporter(Db.Login).ImportFileCSVBackground(file, options, ref persons, ref companies, null, null);
        }

        [Fact]
        public void PersonsAreAddedWithTheirDetailRows()
        {
            // Company 42 already has the name the first row gives, so that row links to it, while
            // the second row's company is created as 501.
            Db.Execute("INSERT INTO COMPANY (ID, NAME) VALUES (42, 'Acme')");
            string file = Db.CsvFile("LASTNAME,FIRSTNAME,EMAIL1,EMAIL2,PHONE,UDFSHOE_SIZE,UDFHIRED,PERKEY1,RESTEXT,NOTES,COMNAME",
                                     "Smith,Jane,jane@example.com,JANE@example.com,(617) 555-1234 x12,9,03/01/2025,java,Ten years of SQL and sql tuning for payroll,Met at the fair +1,Acme",
                                     "Jones,Bob,bob@example.com,,617-555-9999,,2024-11-15,,Java developer,,NewCo",
                                     "Brown,Al,,,,,,,,,");

            InputTotalResults results = Import(file, new ImportProcessingOptions(), out List<int> persons, out List<int> companies);

            Assert.True(string.IsNullOrEmpty(results.LastErrorMessage), results.LastErrorMessage);
            Assert.Equal(3, results.RecordsRead);
            // Keywords found in RESTEXT: SQL and PAYROLL for the first row and JAVA for the
            // second. The first row's JAVA comes from PERKEY1, not from the text.
            Assert.Equal(3, results.RowResults.CountRestextKeyWordsAdded);
            Assert.Equal(3, results.RowResults.CountPersonsAddedToDatabase);
            Assert.Equal(new[] { 101, 102, 103 }, persons);
            Assert.Equal(new[] { 501 }, companies);
            Assert.Equal(101, results.FirstIDAssignedToPerson);
            Assert.Equal(103, results.LastIDAssignedToPerson);
            // SALUTATION copies the first name, and STATUS, CATEGORY and STAFF_REP get the values
            // shown. The third row has no company, so its COMID is empty.
            Assert.Equal(new[] { "101|Smith|Jane|Jane|42|Active|1|wsuser|Met at the fair +1", "102|Jones|Bob|Bob|501|Active|1|wsuser|", "103|Brown|Al|Al||Active|1|wsuser|" },
                         Db.Rows("SELECT ID, LASTNAME, FIRSTNAME, SALUTATION, COMID, STATUS, CATEGORY, STAFF_REP, NOTES FROM PERSONS ORDER BY ID"));
            Assert.Equal(new[] { "42|Acme", "501|NewCo" }, Db.Rows("SELECT ID, NAME FROM COMPANY ORDER BY ID"));
            // The first row's EMAIL2 differs from EMAIL1 only in case and adds no second row, and
            // the third row has no address at all.
            Assert.Equal(new[] { "101|0|jane@example.com|Email 1", "102|0|bob@example.com|Email 1" },
                         Db.Rows("SELECT ID, EMAILTYPE, EMAILADDRESS, DESCRIPTION FROM EMAILADDRESSES ORDER BY ID"));
            // "(617) 555-1234 x12" splits into area code 617, local number 5551234 and extension
            // 12.
            Assert.Equal(new[] { "101|$PER$|2|617|5551234|12", "102|$PER$|2|617|5559999|" },
                         Db.Rows("SELECT ID, ENTITYTYPE, NUMBERTYPE, AREACODE, LOCALNUMBER, EXTENSION FROM PHONENUMBERS ORDER BY ID"));
            // The caller ID name is "Last, First", and the number is the digits without the
            // extension.
            Assert.Equal(new[] { "101|Smith, Jane|6175551234", "102|Jones, Bob|6175559999" },
                         Db.Rows("SELECT ID, WSNAME, CALLERIDNUMBER FROM CALLERIDLOOKUP ORDER BY ID"));
            Assert.Equal(new[] { "1|101|$PER$|9" }, Db.Rows("SELECT UDFID, UDFENTID, UDFENTITYTYPE, UDFSTRING FROM UDFDATA WHERE UDFSTRING IS NOT NULL"));
            // "03/01/2025" is read month first, as 1 March 2025, and "2024-11-15" as 15 November
            // 2024.
            Assert.Equal(new[] { "2|101|2025|3|1", "2|102|2024|11|15" },
                         Db.Rows("SELECT UDFID, UDFENTID, YEAR(UDFDATE), MONTH(UDFDATE), DAY(UDFDATE) FROM UDFDATA WHERE UDFDATE IS NOT NULL ORDER BY UDFENTID"));
            Assert.Equal(new[] { "101|1|Ten years of SQL and sql tuning for payroll", "102|1|Java developer" }, Db.Rows("SELECT ID, ISPRIMARY, RESTEXT FROM RESTEXT ORDER BY ID"));
            // HITS counts matches in RESTEXT, ignoring case. SQL appears as "SQL" and as "sql",
            // giving 2. JAVA from PERKEY1 has 0 because the first row's text never names it.
            Assert.Equal(new[] { "101|JAVA|0", "101|PAYROLL|1", "101|SQL|2", "102|JAVA|1" }, Db.Rows("SELECT ID, KW, HITS FROM PERKEY ORDER BY ID, KW"));
            // The processing log numbers each row from 0001 and quotes the name as "Last, First".
            Assert.Contains("0001 \"Smith, Jane\"", File.ReadAllText(new WSCommon.WSLogFile("WSImport.Importer.Processing").MyAppsLogFilePathAndName));
        }

        [Fact]
        public void NewIDsStayUniqueWhenImportsAskAtOnce()
        {
            MethodInfo getNewID = typeof(FileImporter).Assembly.GetType("IxroDor.Importer.SqlHandling").GetMethod("GetNewDBEntityID");
            ConcurrentBag<int> ids = new ConcurrentBag<int>();
            // Four callers take 50 IDs each from the PERSONS_ID counter at the same time.
            Parallel.For(0, 4, caller =>
            {
                for (int i = 0; i < 50; i++)
                    ids.Add((int)getNewID.Invoke(null, new object[] { Db.Login.ToString(), "PERSONS_ID" }));
            });
            // After Reset the counter is 100, so the 200 IDs must be exactly 101 to 300, with no
            // repeats or gaps.
            Assert.Equal(Enumerable.Range(101, 200), ids.OrderBy(id => id));
        }

        [Fact]
        public void DuplicatePersonsAreSkippedOrCreatedAsChosen()
        {
            // The seeded row differs from the file's first row only in case and still counts as
            // its duplicate.
            Db.Execute("INSERT INTO PERSONS (ID, LASTNAME, FIRSTNAME) VALUES (1, 'SMITH', 'jane')");
            string file = Db.CsvFile("LASTNAME,FIRSTNAME", "Smith,Jane", "Smith,John");

            // With "Never" the duplicate row is skipped and only the other row is added. With
            // "Always" below, both rows are inserted.
            InputTotalResults skipped = Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Never" }, out _, out _);
            Assert.Equal(1, skipped.RowResults.CountPersonsSkippedDuplicates);
            Assert.Equal(1, skipped.RowResults.CountPersonsAddedToDatabase);

            InputTotalResults created = Import(file, new ImportProcessingOptions { PersonsDupCheckWhen = "Always" }, out _, out _);
            Assert.Equal(0, created.RowResults.CountPersonsSkippedDuplicates);
            Assert.Equal(2, created.RowResults.CountPersonsAddedToDatabase);
            // These are the seeded row and the one added by the second run; the first run skipped
            // that row.
            Assert.Equal(2, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS WHERE FIRSTNAME = 'Jane'"));
        }

        [Fact]
        public void PromptForDuplicatesFollowsTheAnswerGiven()
        {
            Db.Execute("INSERT INTO PERSONS (ID, LASTNAME, FIRSTNAME) VALUES (1, 'Smith', 'Jane')");
            string file = Db.CsvFile("LASTNAME,FIRSTNAME", "Smith,Jane", "Jones,Bob");
            ImportProcessingOptions prompt = new ImportProcessingOptions { PersonsDupCheckWhen = "Prompt" };
            try
            {
                // Each run's answer to the duplicate prompt is set through IXRODOR_DUP_ANSWER.
                Environment.SetEnvironmentVariable("IXRODOR_DUP_ANSWER", "skip");
                InputTotalResults skipped = Import(file, prompt, out _, out _);
                Assert.Equal(1, skipped.RowResults.CountPersonsSkippedDuplicates);
                Assert.Equal(1, skipped.RowResults.CountPersonsAddedToDatabase);

                Environment.SetEnvironmentVariable("IXRODOR_DUP_ANSWER", "insert");
                Assert.Equal(2, Import(file, prompt, out _, out _).RowResults.CountPersonsAddedToDatabase);

                Environment.SetEnvironmentVariable("IXRODOR_DUP_ANSWER", "cancel");
                // Cancelling at the first row, which is the duplicate, stops the run before the
                // second row too, so nothing is added.
                InputTotalResults cancelled = Import(file, prompt, out _, out _);
                Assert.Equal("Processing cancelled by user during duplicate checking!", cancelled.LastErrorMessage);
                Assert.Equal(0, cancelled.RowResults.CountPersonsAddedToDatabase);
            }
            finally
            {
                // Cleared in finally so that a failing assert doesn't leave the answer set for
                // later tests.
                Environment.SetEnvironmentVariable("IXRODOR_DUP_ANSWER", null);
            }
            // These are the seeded row and the one added by the insert run.
            Assert.Equal(2, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS WHERE LASTNAME = 'Smith'"));
        }

        [Fact]
        public void RowsWithoutALastNameGoToTheSkippedFile()
        {
            string file = Db.CsvFile("LASTNAME,FIRSTNAME", "Smith,Jane", ",Nobody", "Jones,Bob");

            InputTotalResults results = Import(file, new ImportProcessingOptions(), out _, out _);

            string skippedFile = Path.Combine(Path.GetDirectoryName(file), "people_skipped.csv");
            Assert.Equal(skippedFile, results.SkippedFilePathName);
            Assert.Equal(1, results.RecordsWrittenToSkippedFile);
            // The skipped file sits beside the input, named after it with "_skipped". It repeats
            // the header and quotes every value.
            Assert.Equal(new[] { "LASTNAME,FIRSTNAME", "\"\",\"Nobody\"" }, File.ReadAllLines(skippedFile));
            Assert.Equal(2, results.RowResults.CountPersonsAddedToDatabase);
        }
    }
}
