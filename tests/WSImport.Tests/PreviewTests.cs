/*
 * Exercises CheckFileAndGetColumnDisplayInfoCSV, the preview that maps each CSV header to a
 * database table and shows its first-row value. It does so both directly and through the
 * ImportBrowser window. The direct tests read the returned ColumnDisplayItems or the error
 * message. The window test drives the Import button through its Open File and Import File states.
 */
using System.Linq;
using System.Windows.Forms;
using IxroDor.Importer;
using Xunit;

namespace WSImport.Tests
{
    public class PreviewTests
    {
        public PreviewTests() { Db.Reset(); }

        private static bool Preview(string file, out ColumnDisplayItems items, out string message)
        {
            items = null;
            message = null;
            return new FileImporter(Db.Login).CheckFileAndGetColumnDisplayInfoCSV(file, new ImportProcessingOptions(), ref items, ref message);
        }

        [Fact]
        public void PreviewMapsEachColumnToItsTableWithTheFirstValue()
        {
            string file = Db.CsvFile("LASTNAME,FIRSTNAME,EMAIL,PHONE,UDFSHOE_SIZE,COMNAME,SHOESIZE,ID",
                                     "Smith,Jane,jane@example.com,(617) 555-1234,9,Acme,44,7",
                                     "Jones,Bob,bob@example.com,,,,,");

            Assert.True(Preview(file, out ColumnDisplayItems items, out string message), message);

            // The eight columns give nine items, with the person columns first. The email and
            // phone items carry no column name, and UDFSHOE_SIZE shows as the UDF name SHOE SIZE.
            // COMNAME appears again as NAME under COMPANY, SHOESIZE matches nothing and ID is
            // refused.
            Assert.Equal(new[] { "LASTNAME PERSONS Smith", "FIRSTNAME PERSONS Jane", "COMNAME PERSONS Acme", " EMAILADDRESSES jane@example.com",
                                 " PHONENUMBERS (617) 555-1234", "SHOE SIZE UDFDATA 9", "NAME COMPANY Acme", "SHOESIZE Not Found 44", "ID Not Allowed 7" },
                         items.Select(i => i.ColumnName + " " + i.DBTableName + " " + i.ColumnValueFirstRow));
        }

        [Fact]
        public void PreviewRefusesMissingFilesBadHeadersAndShortRows()
        {
            Assert.False(Preview("/nonexistent/people.csv", out _, out string missing));
            Assert.Equal("File does not exist!", missing);

            // The blank second header fails the check, and the message names LASTNAME as the last
            // good header read.
            Assert.False(Preview(Db.CsvFile("LASTNAME,,EMAIL", "Smith,x,a@b.c"), out _, out string emptyHeader));
            Assert.StartsWith("Error processing column headers!", emptyHeader);
            Assert.Contains("Last Good Column Header Found: \"LASTNAME\"", emptyHeader);

            // The data row has two values for three headers.
            Assert.False(Preview(Db.CsvFile("LASTNAME,FIRSTNAME,EMAIL", "Smith,Jane"), out _, out string shortRow));
            Assert.Contains("fewer than the 3 expected", shortRow);
        }

        [Fact]
        public void WindowPreviewWarnsOfIgnoredColumnsAndNamesDuplicateHeaders()
        {
            string good = Db.CsvFile("LASTNAME,FIRSTNAME,SHOESIZE", "Smith,Jane,44");
            string duplicate = Db.CsvFile("LASTNAME,FIRSTNAME,LASTNAME", "Smith,Jane,Smith");
            Ui.Run(text => DialogResult.OK, () =>
            {
                using (ImportBrowser browser = new ImportBrowser())
                {
                    browser.Show();
                    TextBox fileName = Ui.Get<TextBox>(browser, "textBoxSelectedFileName");
                    Button import = Ui.Get<Button>(browser, "buttonImport");

                    fileName.Text = good;
                    Ui.Click(browser, "buttonImport_Click");
                    Assert.Equal("Import File", import.Text);
                    // One list row for each column of the good file.
                    Assert.Equal(3, Ui.Get<ListView>(browser, "listViewDataValues").Items.Count);

                    // A path set without typing keeps "Import File": the first click refuses the
                    // changed path and turns the button back to "Open File".
                    fileName.Text = duplicate;
                    Ui.Click(browser, "buttonImport_Click");
                    Assert.Equal("Open File", import.Text);
                    // The duplicate headers keep the file from opening, so the button stays at
                    // Open File.
                    Ui.Click(browser, "buttonImport_Click");
                    Assert.Equal("Open File", import.Text);

                    fileName.Text = duplicate + ".missing";
                    // A path that doesn't exist ends the run with a File Not Found message.
                    Ui.Click(browser, "buttonImport_Click");
                }
            });
            // SHOESIZE maps to no table, so the good file's preview warns that it will be ignored.
            Assert.Contains(Ui.Shown, text => text.StartsWith("WARNING: there are 1 columns in this file which will be ignored!") && text.Contains("SHOESIZE"));
            Assert.Contains(Ui.Shown, text => text.StartsWith("Check the import file. There are duplicate column header names."));
            Assert.Equal("File Not Found", Ui.Shown.Last());
        }
    }
}
