/*
 * Covers helpers around the importer. The browser's View Processing Log button must open the log
 * the last import wrote. IniFile must read and write sections and keys. The error log and the
 * rough time comparison in WSDateTime are checked too. The log test changes PATH for the whole
 * process and restores it in finally.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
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
            string log = null;
            new FileImporter(Db.Login).ImportFileCSV(Db.CsvFile("LASTNAME,FIRSTNAME", "Lognow,Pat"), new ImportProcessingOptions(), ref log);

            // The desktop's file association, xdg-open, is replaced by a script that records the
            // file it is asked to open.
            string folder = Path.GetDirectoryName(Db.CsvFile("x"));
            string opened = Path.Combine(folder, "opened.txt");
            // The script writes its first argument, the path it was asked to open, into
            // opened.txt.
            File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + opened + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(folder, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting the folder first on PATH makes the script the xdg-open that gets found.
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            try
            {
                Ui.Run(text => DialogResult.OK, () =>
                {
                    using (ImportBrowser browser = new ImportBrowser())
                        Ui.Click(browser, "buttonViewProcessingLog_Click");
                });
                // The file may appear after the click returns, so this polls for up to 5 seconds:
                // 100 tries of 50 ms.
                for (int wait = 0; wait < 100 && !File.Exists(opened); wait++)
                    Thread.Sleep(50);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // opened.txt holds the log's path, and the log itself must contain the row just
            // imported.
            Assert.Contains("0001 \"Lognow, Pat\"", File.ReadAllText(File.ReadAllText(opened)));
        }

        [Fact]
        public void IniFileWritesAndReadsBackWithDefaultsForMissingKeys()
        {
            string path = Path.Combine(Path.GetDirectoryName(Db.CsvFile("x")), "settings.ini");
            IniFile ini = new IniFile(path);

            ini.IniWriteValue("Import", "Folder", "/home/user/Ünïcode");
            ini.IniWriteValue("Import", "Delimiter", "tab");
            ini.IniWriteValue("Other", "Key", "1");
            // Section and key names match regardless of case, so this overwrites Import/Delimiter,
            // as the read with "IMPORT" shows.
            ini.IniWriteValue("import", "delimiter", "comma");
            // A null value removes the key, which then reads back as an empty string, like a key
            // that never existed.
            ini.IniWriteValue("Other", "Key", null);

            Assert.Equal("/home/user/Ünïcode", ini.IniReadValue("Import", "Folder"));
            Assert.Equal("comma", ini.IniReadValue("IMPORT", "Delimiter"));
            Assert.Equal("", ini.IniReadValue("Other", "Key"));
            Assert.Equal("", ini.IniReadValue("Missing", "Folder"));

            // A null key removes the whole Import section, leaving only the empty [Other] header
            // in the file.
            ini.IniWriteValue("Import", null, null);
            Assert.Equal("", ini.IniReadValue("Import", "Folder"));
            Assert.Equal(new[] { "[Other]" }, File.ReadAllLines(path));
        }

        [Fact]
        public void ErrorLogTakesUnthrownErrorsAndRecurringTimesMatchOnBothSides()
        {
            WSErrLog.InitializeWorkingDirsAndLogFile("WSImport.Importer.Error");
            // The exception is logged without ever being thrown.
            WSErrLog.ExceptionHandler(new Exception("Libraries not loaded"));
            Assert.Contains("Libraries not loaded", File.ReadAllText(WSErrLog.MyAppsLogFilePathAndName));

            DateTime baseTime = new DateTime(2026, 1, 2, 8, 0, 0);
            // These asserts require times to match when they lie within 60 seconds of a whole
            // number of 86400-second days apart. Being 5 seconds off one day passes and 30 seconds
            // off two days passes, while 100 seconds off the same day fails.
            Assert.True(WSDateTime.DateTimesRoughlyEqual(baseTime, baseTime.AddDays(-1).AddSeconds(5), 60, 86400));
            Assert.True(WSDateTime.DateTimesRoughlyEqual(baseTime, baseTime.AddDays(2).AddSeconds(-30), 60, 86400));
            Assert.False(WSDateTime.DateTimesRoughlyEqual(baseTime, baseTime.AddSeconds(-100), 60, 86400));
        }
    }
}
