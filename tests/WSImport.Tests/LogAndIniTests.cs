using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxroDor.Importer;
using WSCommon;
using Xunit;

namespace WSImport.Tests
{
    public class LogAndIniTests
    {
        [Fact]
        public void ViewProcessingLogOpensTheLogTheImportWrote()
        {
            Db.Reset();
            string logFile = new WSLogFile("WSImport.Importer.Processing").MyAppsLogFilePathAndName;
            File.Delete(logFile);
            // With no log yet the button names the file it would open.
            Ui.Run(text => DialogResult.OK, () =>
            {
                using (ImportBrowser browser = new ImportBrowser())
                    Ui.Click(browser, "buttonViewProcessingLog_Click");
            });
            string opened = Ui.Shown.Last().Substring("Log not found: ".Length);

            string log = null;
            new FileImporter(Db.Login).ImportFileCSV(Db.CsvFile("LASTNAME,FIRSTNAME", "Lognow,Pat"), new ImportProcessingOptions(), ref log);

            Assert.Contains("0001 \"Lognow, Pat\"", File.ReadAllText(opened));
        }

        [Fact]
        public void IniFileWritesAndReadsBackWithDefaultsForMissingKeys()
        {
            string path = Path.Combine(Path.GetDirectoryName(Db.CsvFile("x")), "settings.ini");
            IniFile ini = new IniFile(path);

            ini.IniWriteValue("Import", "Folder", "/home/user/Ünïcode");
            ini.IniWriteValue("Import", "Delimiter", "tab");
            ini.IniWriteValue("Other", "Key", "1");
            ini.IniWriteValue("import", "delimiter", "comma");
            ini.IniWriteValue("Other", "Key", null);

            Assert.Equal("/home/user/Ünïcode", ini.IniReadValue("Import", "Folder"));
            Assert.Equal("comma", ini.IniReadValue("IMPORT", "Delimiter"));
            Assert.Equal("", ini.IniReadValue("Other", "Key"));
            Assert.Equal("", ini.IniReadValue("Missing", "Folder"));

            ini.IniWriteValue("Import", null, null);
            Assert.Equal("", ini.IniReadValue("Import", "Folder"));
            Assert.Equal(new[] { "[Other]" }, File.ReadAllLines(path));
        }
    }
}
