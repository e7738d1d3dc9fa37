/*
 * These tests drive the import window through full runs on its background worker. They cover
 * previewing and importing a CSV file, deleting what the last import added, cancelling partway
 * through, and recovering after the worker fails. PreviewAndImport clicks the import button twice,
 * once to preview and once to import. It then pumps messages until the worker has finished and the
 * cancel button reads "Close". Results are read by label from the window's listViewDataValues
 * through Column. Db.Reset runs before each test.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WSImport.Tests
{
    /// <summary>Import, Cancel and Delete Results as the window runs them, on its background worker.</summary>
    public class WindowImportTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor runs before every test.
        /// </summary>
        public WindowImportTests() { Db.Reset(); }

        private static string Column(ListView list, string label)
        {
            // Column returns the second column of the first row whose first column matches the
            // label, or null if no row matches.
            ListViewItem item = list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[0].Text == label);
            return item == null ? null : item.SubItems[1].Text;
        }

        /// <summary>Previews the file, confirms the import and lets the window work until the worker ends.</summary>
        private static void PreviewAndImport(ImportBrowser browser, string file, Action<ImportBrowser> whileRunning = null)
        {
            browser.Show();
            Ui.Get<TextBox>(browser, "textBoxSelectedFileName").Text = file;
            // The first click previews the file and turns the button into "Import File". The
            // second click starts the worker.
            Ui.Click(browser, "buttonImport_Click");
            Assert.Equal("Import File", Ui.Get<Button>(browser, "buttonImport").Text);
            Ui.Click(browser, "buttonImport_Click");
            BackgroundWorker worker = Ui.Get<BackgroundWorker>(browser, "backgroundFileImport");
            Stopwatch clock = Stopwatch.StartNew();
            // The loop waits until the worker is idle and the window has switched Cancel to
            // "Close". The 60-second limit keeps a stuck run from hanging the test, and the
            // assertions that follow then fail.
            while ((worker.IsBusy || Ui.Get<Button>(browser, "buttonCancel").Text != "Close") && clock.Elapsed.TotalSeconds < 60)
            {
                // The test itself runs on the window's thread, so the worker's progress and
                // completion events, and the Ui timer that answers boxes, only run while messages
                // are pumped here.
                Application.DoEvents();
                // The callback runs on every pump, but only while the worker is still busy.
                if (whileRunning != null && worker.IsBusy)
                    whileRunning(browser);
            }
        }

        [Fact]
        public void DeleteResultsRemovesExactlyWhatTheLastImportAdded()
        {
            // The person with ID 7 and its email exist before the import, so the delete can be
            // checked to remove only the imported rows.
            Db.Execute("INSERT INTO PERSONS (ID, LASTNAME) VALUES (7, 'Earlier'); INSERT INTO EMAILADDRESSES (ID, ENTITYTYPE, REPLICID, EMAILADDRESS) VALUES (7, '$PER$', 1, 'e@x.com')");
            // Only the first data row carries company, keyword, resume and UDF values, so the
            // import should add two persons and one company.
            string file = Db.CsvFile("LASTNAME,FIRSTNAME,EMAIL,PHONE,UDFSHOE_SIZE,PERKEY1,RESTEXT,COMNAME,COMPHONE",
                                     "Smith,Jane,jane@example.com,617-555-1234,9,java,SQL expert,Initech,508-555-0000",
                                     "Jones,Bob,bob@example.com,617-555-9999,,,,,");
            int deleteAnswers = 0;
            // The first PERMANENTLY warning is answered No and each later one Yes. Because &&
            // short-circuits, the counter only advances on warnings. Every other box is answered
            // OK.
            Ui.Run(text => text.StartsWith("WARNING: This will PERMANENTLY") && deleteAnswers++ == 0 ? DialogResult.No
                         : text.StartsWith("WARNING: This will PERMANENTLY") ? DialogResult.Yes : DialogResult.OK, () =>
            {
                using (ImportBrowser browser = new ImportBrowser())
                {
                    PreviewAndImport(browser, file);
                    ListView list = Ui.Get<ListView>(browser, "listViewDataValues");
                    Assert.Equal("2", Column(list, "Persons Added to Database"));
                    Assert.Equal("1", Column(list, "Companies Added to Database"));
                    Assert.Equal("101", Column(list, "First ID Assigned to Persons"));
                    Assert.Equal("102", Column(list, "Last ID Assigned to Persons"));
                    Assert.True(Ui.Get<Button>(browser, "buttonDelete").Visible);

                    Ui.Click(browser, "buttonDelete_Click");
                    // The first delete was declined, so both imported persons are still present.
                    Assert.Equal(2, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS WHERE ID > 100"));
                    Ui.Click(browser, "buttonDelete_Click");
                }
            });

            Assert.Contains("Records Deleted!", Ui.Shown);
            // Only the person and email that existed before the import are left.
            Assert.Equal(new[] { "7|Earlier" }, Db.Rows("SELECT ID, LASTNAME FROM PERSONS"));
            Assert.Equal(new[] { "7" }, Db.Rows("SELECT ID FROM EMAILADDRESSES"));
            foreach (string table in new[] { "COMPANY", "PHONENUMBERS", "CALLERIDLOOKUP", "UDFDATA", "RESTEXT", "PERKEY", "COMKEY" })
                Assert.Equal(0, (int)Db.Scalar("SELECT COUNT(*) FROM " + table));
            string log = File.ReadAllText(new WSCommon.WSLogFile("WSImport.Importer.Processing").MyAppsLogFilePathAndName);
            // The log shows that the delete selected rows by the ID ranges the import assigned:
            // persons 101 to 102 and the one company at 501.
            Assert.Contains("Persons \"WHERE\" clause being used:\r\n (ID BETWEEN 101 AND 102)", log);
            Assert.Contains("Company \"WHERE\" clause being used:\r\n (ID BETWEEN 501 AND 501)", log);
        }

        [Fact]
        public void CancelStopsTheRunAfterTheCurrentRow()
        {
            string file = Db.CsvFile(new[] { "LASTNAME,FIRSTNAME,EMAIL,PHONE" }
                .Concat(Enumerable.Range(1, 200).Select(i => string.Format("Person{0},Pat,p{0}@example.com,617-555-{0:0000}", i))).ToArray());
            Ui.Run(text => DialogResult.OK, () =>
            {
                using (ImportBrowser browser = new ImportBrowser())
                {
                    PreviewAndImport(browser, file, running =>
                    {
                        // Cancel is clicked on each pump once the status shows rows being read.
                        if (Ui.Get<ToolStripLabel>(running, "toolStripLabelProcessingStatus").Text.StartsWith("Processing - Rows Read"))
                            Ui.Click(running, "buttonCancel_Click");
                    });
                    int added = int.Parse(Column(Ui.Get<ListView>(browser, "listViewDataValues"), "Persons Added to Database"));
                    // The cancelled run must have added at least one row and fewer than all rows.
                    // Each imported person brings exactly one email, so both tables match the
                    // reported count.
                    Assert.InRange(added, 1, 199);
                    Assert.Equal(added, (int)Db.Scalar("SELECT COUNT(*) FROM PERSONS"));
                    Assert.Equal(added, (int)Db.Scalar("SELECT COUNT(*) FROM EMAILADDRESSES"));

                    // A worker that fails leaves the window ready for the next file.
                    Ui.Get<BackgroundWorker>(browser, "backgroundFileImport").DoWork += (sender, e) => throw new IOException("Disk full");
                    // The throwing handler added above makes this second run fail, and the
                    // exception message "Disk full" appears as a box checked at the end.
                    PreviewAndImport(browser, Db.CsvFile("LASTNAME,FIRSTNAME", "Smith,Jane"));
                    Assert.True(Ui.Get<Button>(browser, "buttonImport").Enabled);
                    Assert.Equal("Open File", Ui.Get<Button>(browser, "buttonImport").Text);
                }
            });
            Assert.Contains("Processing Cancelled by User", Ui.Shown);
            // A user cancel is reported as a cancel and not as an unexpected end at some record.
            Assert.DoesNotContain(Ui.Shown, text => text.StartsWith("Processing ended unexpectedly at record"));
            Assert.Contains("Disk full", Ui.Shown);
        }
    }
}
