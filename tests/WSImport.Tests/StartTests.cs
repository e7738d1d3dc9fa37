/*
 * These tests check how the import window starts: the login confirmation box it shows, the state
 * of its controls before any file is chosen, and whether settings saved in one window are loaded
 * by the next. Each test runs its window code inside Ui.Run, which answers every box with OK and
 * records its text in Ui.Shown. The tests check Ui.Shown only after Run has returned.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WSCommon;
using Xunit;

namespace WSImport.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartConfirmsTheLoginAndOpensTheWindowReadyForInput()
        {
            LoginDataStruct login = Db.Login;
            // The answer function returns OK for every box, so the login confirmation box is
            // simply accepted.
            Ui.Run(text => DialogResult.OK, () =>
            {
                using (ImportBrowser browser = new ImportBrowser())
                {
                    browser.Show();
                    // Pumping messages once lets the window finish its start-up before its caption
                    // and controls are read.
                    Application.DoEvents();
                    Assert.Equal(string.Format("IxroDor Import - {0}/{1}", login.Database, login.UserName), browser.Text);
                    // After start-up, the default input folder must be a WSImport folder under the
                    // user's Personal folder, and that folder must exist on disk.
                    string inputFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "WSImport");
                    Assert.Equal(inputFolder, Ui.Get<TextBox>(browser, "textBoxSelectedFileName").Text);
                    Assert.True(Directory.Exists(inputFolder));
                    // Before a preview, the import button offers "Open File" and can be clicked,
                    // while the delete and test buttons stay hidden.
                    Assert.Equal("Open File", Ui.Get<Button>(browser, "buttonImport").Text);
                    Assert.True(Ui.Get<Button>(browser, "buttonImport").Enabled);
                    Assert.False(Ui.Get<Button>(browser, "buttonDelete").Visible);
                    Assert.False(Ui.Get<Button>(browser, "buttonWISTest").Visible);
                }
            });
            // Exactly one box is shown during start-up, and it carries the current database and
            // user name.
            Assert.Single(Ui.Shown);
            Assert.StartsWith("CONFIRM: Your current IxroDor login is:", Ui.Shown[0]);
            Assert.Contains(login.Database, Ui.Shown[0]);
            Assert.Contains(login.UserName, Ui.Shown[0]);
        }

        [Fact]
        public void SavedSettingsAreLoadedAtTheNextStart()
        {
            // The path stays null until the first window has saved its settings, so the finally
            // block deletes nothing if the test fails before that point.
            string settingsFile = null;
            try
            {
                Ui.Run(text => DialogResult.OK, () =>
                {
                    using (ImportBrowser browser = new ImportBrowser())
                    {
                        browser.Show();
                        Ui.Get<RadioButton>(browser, "radioButtonProcessCompanies").Checked = true;
                        Ui.Get<RadioButton>(browser, "radioButtonCompanyAlways").Checked = true;
                        Ui.Get<CheckBox>(browser, "checkBoxLinkCompanies").Checked = false;
                        // Ui.Click calls the handler directly with a null sender, the same way the
                        // button's Click event would.
                        Ui.Click(browser, "buttonSaveSettings_Click");
                    }
                    settingsFile = Path.Combine(WSErrLog.GetIxroDorAppDataDirectoryPath(), "WSImport.Settings.xml");
                    // A second window reads the saved file, so the checked states below come from
                    // the file and not from the first window.
                    using (ImportBrowser browser = new ImportBrowser())
                    {
                        browser.Show();
                        Assert.True(Ui.Get<RadioButton>(browser, "radioButtonProcessCompanies").Checked);
                        Assert.False(Ui.Get<RadioButton>(browser, "radioButtonProcessPersons").Checked);
                        Assert.True(Ui.Get<RadioButton>(browser, "radioButtonCompanyAlways").Checked);
                        Assert.False(Ui.Get<CheckBox>(browser, "checkBoxLinkCompanies").Checked);
                        // radioButtonPersonsNever is expected to be disabled, since the loaded
                        // settings select companies and not persons.
                        Assert.False(Ui.Get<RadioButton>(browser, "radioButtonPersonsNever").Enabled);
                    }
                });
                Assert.Contains("Settings Saved!", Ui.Shown);
                // The saved XML must record the companies choice, which confirms that the file
                // itself was written.
                Assert.Contains("<ProcessFileForCompanies>true</ProcessFileForCompanies>", File.ReadAllText(settingsFile));
            }
            finally
            {
                if (settingsFile != null)
                    File.Delete(settingsFile);
            }
        }
    }
}
