/*
 * Runs the import window. The user picks a CSV file, and the form asks the importer to check it
 * and preview each header column with its target table and first value. A BackgroundWorker then
 * runs the import, and the form shows progress and the final counts. Choices for each run are held
 * in _importProcessingOptions: they are copied from the controls before every check or import, and
 * are saved to or loaded from an XML file in the application data folder. The Import button's text
 * acts as a two-step state: a successful check stores the file name in _lastFileNamePassed and
 * relabels the button, and only a second click starts the import. The IDs the importer reports as
 * inserted are kept in two lists, so the Delete button can remove that run's persons and companies
 * with batched SQL.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Xml.Serialization;
using WSCommon;
using WSImport.localhost;
using IxroDor.Importer;

namespace WSImport
{
    public partial class ImportBrowser : Form
    {
        #region constants and state

        /// <summary>
        /// These label constants also serve as state: buttonImport_Click compares the Import
        /// button's current text with _importButtonOpenFileLabel to choose between checking the
        /// file and starting the import, so that button's text should only ever be set from these
        /// constants.
        /// </summary>
        private const string _importButtonOpenFileLabel = "Open File";
        private const string _importButtonImportFileLabel = "Import File";
        private const string _cancelButtonCancelLabel = "Cancel";
        private const string _cancelButtonCloseLabel = "Close";

        /// <summary>
        /// Filled by GetCurrentLoginAndInitStruct in the constructor. Every FileImporter created
        /// here is given it, and its ToString result is used as the SQL connection string when the
        /// last run's records are deleted.
        /// </summary>
        private LoginDataStruct _loginInfo;

        /// <summary>
        /// First and last IDs from the most recent run. DisplayFinalResults copies them from the
        /// results only for the kinds that had rows added, and ResetImportExecutionVariables zeroes
        /// them before each check and each import.
        /// </summary>
        private int _firstIDAssignedToPerson;
        private int _firstIDAssignedToCompany;
        private int _lastIDAssignedToPerson;
        private int _lastIDAssignedToCompany;

        /// <summary>
        /// Settings for the next check or import. GetImportProcessingOptionsFromWindow copies the
        /// controls into it, and the check and the background run each work on a Clone, so this
        /// object can change while they run.
        /// </summary>
        private ImportProcessingOptions _importProcessingOptions;
        /// <summary>
        /// Holds only a file name read from the app settings; the full settings path is this name
        /// joined to the application data directory that WSErrLog reports.
        /// </summary>
        private string _importProcessingOptionsFileName;

        /// <summary>
        /// Service proxy used only by the WIS test button, which shows a warning and stops when
        /// this is null.
        /// </summary>
        private FileImportService localWIService;

        #endregion constants and state

        #region form controls can change state

        /// <summary>
        /// Set the import button text back to open file if re-select a different file
        /// </summary>
        private void textBoxSelectedFileName_TextChanged(object sender, EventArgs e)
        {
            // Only edits made while the box has focus count as a new file choice, so text set from
            // code, such as by GetConfigurationFileData or after the Browse dialog, does not reset
            // the check state here.
            if (this.textBoxSelectedFileName.Focused)
            {
                // Resetting the label and clearing _lastFileNamePassed forces the next Import
                // click to run the file check again, so an import cannot start on a path whose
                // preview was not shown.
                buttonImport.Text = _importButtonOpenFileLabel;
                _lastFileNamePassed = String.Empty;
                if (listViewDataValues.Items.Count > 0)            //  clear list on change of import folder
                    listViewDataValues.Items.Clear();

                // An empty path leaves nothing to check, so Import stays disabled until text is
                // typed.
                if (String.IsNullOrEmpty(textBoxSelectedFileName.Text))
                    buttonImport.Enabled = false;
                else
                    buttonImport.Enabled = true;
            }
        }

        /// <summary>
        /// Make sure radio button and duplicate person checkbox state is consistent
        /// </summary>
        private void radioButtonProcessPersons_Click(object sender, EventArgs e)
        {
            // This is a Click handler rather than CheckedChanged, so when
            // LoadImportProcessingOptionsToWindow sets Checked from code, this does not run.
            SetCheckBoxesAndRadioButtonsForInput();
        }

        private void radioButtonProcessCompanies_Click(object sender, EventArgs e)
        {
            SetCheckBoxesAndRadioButtonsForInput();
        }

        /// <summary>
        /// Enable the duplicate options that belong to the selected record type
        /// </summary>
        private void SetCheckBoxesAndRadioButtonsForInput()
        {
            // Exactly one set of duplicate options is enabled at a time. With persons checked, the
            // persons choices and both company-link checkboxes are on and the company duplicate
            // choices are off. In every other case, including when neither record type is checked,
            // the reverse holds.
            radioButtonProcessPersons.Enabled = true;
            radioButtonProcessCompanies.Enabled = true;

            if (radioButtonProcessPersons.Checked)
            {
                radioButtonPersonsNever.Enabled = true;
                radioButtonPersonsAlways.Enabled = true;
                radioButtonPersonsPrompt.Enabled = true;
                checkBoxLinkCompanies.Enabled = true;
                checkBoxCreateNewCompanies.Enabled = true;
                radioButtonCompanyAlways.Enabled = false;
                radioButtonCompanyNever.Enabled = false;
                return;
            }

            radioButtonPersonsNever.Enabled = false;
            radioButtonPersonsAlways.Enabled = false;
            radioButtonPersonsPrompt.Enabled = false;
            checkBoxLinkCompanies.Enabled = false;
            checkBoxCreateNewCompanies.Enabled = false;
            radioButtonCompanyAlways.Enabled = true;
            radioButtonCompanyNever.Enabled = true;
        }

        private void EnableAllCheckBoxesAndRadioButtons(bool enabled)
        {
            // Only the form's direct child controls are visited, because Controls does not descend
            // into the panels.
            foreach (Control control in this.Controls)
            {
                if (control is CheckBox || control is RadioButton)
                    control.Enabled = enabled;
            }
        }

        /// <summary>
        /// Enables or disables the form's buttons, leaving the WIS button as it was and Cancel always enabled
        /// </summary>
        private void EnableAllStandardPushButtons(bool enabled)
        {
            // The WIS button is a direct child button, so the loop below would switch it along
            // with the rest; saving and restoring its state keeps it as the constructor left it.
            bool wisTestEnabled = buttonWISTest.Enabled;
            bool wisTestVisible = buttonWISTest.Visible;

            foreach (Control control in this.Controls)
            {
                if (control is Button)
                    control.Enabled = enabled;
            }

            buttonWISTest.Enabled = wisTestEnabled;
            buttonWISTest.Visible = wisTestVisible;
            // Cancel is switched back on after the loop, so a running import can always be
            // cancelled and the form can always be closed.
            buttonCancel.Enabled = true;
        }

        private void SetFormWindowsStateForInput()
        {
            // Returns the form to input state. Import is enabled only when the path box is
            // non-empty. The preview list, its columns and its groups are cleared, so anything to
            // be shown must be added after this call, which is the order
            // CheckFileAndGetColumnDisplayInfo keeps.
            this.SuspendLayout();

            SetCheckBoxesAndRadioButtonsForInput();
            EnableAllStandardPushButtons(true);

            // Delete is hidden as well as disabled, and only DisplayFinalResults shows it again,
            // so once the form is back in input state the last run's records can no longer be
            // deleted from it.
            buttonDelete.Enabled = false;
            buttonDelete.Visible = false;
            buttonImport.Enabled = false;
            textBoxSelectedFileName.Enabled = true;

            pictureBox1.Visible = false;
            pictureBox1.Enabled = false;

            toolStripLabelProcessingStatus.Text = "Ready";
            buttonImport.Text = _importButtonOpenFileLabel;
            buttonCancel.Text = _cancelButtonCancelLabel;

            listViewDataValues.Items.Clear();
            listViewDataValues.Columns.Clear();
            listViewDataValues.Groups.Clear();

            if (!String.IsNullOrEmpty(textBoxSelectedFileName.Text))
                buttonImport.Enabled = true;

            this.ResumeLayout();
        }

        private void SetFormWindowsStateForProcessing()
        {
            // Locks the form while a check or import runs. The path box is disabled so the path
            // cannot change while the importer reads it.
            this.SuspendLayout();

            EnableAllCheckBoxesAndRadioButtons(false);
            EnableAllStandardPushButtons(false);

            listViewDataValues.Items.Clear();
            listViewDataValues.Columns.Clear();
            listViewDataValues.Groups.Clear();

            textBoxSelectedFileName.Enabled = false;
            // The Cancel label is used here because, while the worker is busy, buttonCancel_Click
            // cancels the run rather than closing the form.
            buttonCancel.Text = _cancelButtonCancelLabel;

            this.ResumeLayout();
        }

        private void SetFormWindowsStateForResultsDisplay()
        {
            // After a run, everything is switched off, and then only file selection, Browse and
            // both log buttons are switched back on. UpdateFinalResultsDisplay re-enables Import
            // afterwards, and DisplayFinalResults shows Delete when rows were added.
            this.SuspendLayout();

            EnableAllCheckBoxesAndRadioButtons(false);
            EnableAllStandardPushButtons(false);

            buttonImport.Text = _importButtonOpenFileLabel;
            buttonCancel.Text = _cancelButtonCloseLabel;

            textBoxSelectedFileName.Enabled = true;
            buttonBrowse.Enabled = true;
            buttonViewErrorLog.Enabled = true;
            buttonViewProcessingLog.Enabled = true;

            pictureBox1.Visible = false;
            pictureBox1.Enabled = false;

            this.ResumeLayout();
        }
        #endregion form controls can change state

        #region form load and settings

        private void ImportBrowser_Load(object sender, EventArgs e)
        {
            try
            {
                // Order matters here. The configuration is read first because
                // GetIPOFromLocalAppDataXMLFile builds its path from the settings file name read
                // there. The options are loaded into the controls before
                // SetFormWindowsStateForInput, so the enabled option set matches the loaded record
                // type.
                GetConfigurationFileData();
                _importProcessingOptions = GetIPOFromLocalAppDataXMLFile();
                LoadImportProcessingOptionsToWindow();
                SetFormWindowsStateForInput();

                // This second login query only sets the window title. If either the user name or
                // the database is empty, the designer's title stays.
                LoginDataStruct loginInfo = new LoginDataStruct();
                WSProcWrapper.GetLoginInfo(ref loginInfo);
                if (!String.IsNullOrEmpty(loginInfo.UserName) && !String.IsNullOrEmpty(loginInfo.Database))
                    this.Text = String.Format("IxroDor Import - {0}/{1}", loginInfo.Database, loginInfo.UserName);
            }
            catch (Exception ex)
            { ExceptionHandler(ex); }
        }

        /// <summary>
        /// An empty result means the login call failed or threw, and a throw is shown through
        /// ExceptionHandler. The constructor relies on this empty result to decide whether to exit.
        /// </summary>
        private string GetCurrentLoginAndInitStruct()
        {
            try
            {
                _loginInfo = new LoginDataStruct();
                if (!WSProcWrapper.WSLogin(ref _loginInfo, this.Handle, false))
                    return String.Empty;

                return _loginInfo.ToString();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Makes the same login call but into a local struct, so _loginInfo is left unchanged.
        /// </summary>
        private string GetCurrentConnectString()
        {
            try
            {
                LoginDataStruct loginInfo = new LoginDataStruct();
                if (!WSProcWrapper.WSLogin(ref loginInfo, this.Handle, false))
                    return String.Empty;

                return loginInfo.ToString();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns true when the user declines to continue on the RSIDATA database
        /// </summary>
        private bool CheckWarnRSIDataLogin(string connectionString)
        {
            // This is a case-sensitive substring test on the whole connection text, so the name
            // matches anywhere, including inside a longer name. It returns true only when the name
            // is present and the user answers anything but OK, and the constructor then exits the
            // process.
            if (connectionString.Contains("RSIDATA"))
            {
                DialogResult result = MessageBox.Show(this, "WARNING:  You are connected to RSIDATA.\n\nAre you sure you wish to continue?", "IxroDor File Import", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                if (result != DialogResult.OK)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads input folder and settings file name from the application configuration
        /// </summary>
        private void GetConfigurationFileData()
        {
            try
            {
                // Worked example: when neither key is set and the Personal folder is D:\Docs, the
                // box shows D:\Docs\WSImport, and that folder is created if it is missing.
                string inputRootPath = String.Empty;
                string inputSubDirectory = String.Empty;

                NameValueCollection appSettings = ConfigurationManager.AppSettings;
                inputRootPath = appSettings.Get("InputRootPath");
                inputSubDirectory = appSettings.Get("InputSubDirectory");
                _importProcessingOptionsFileName = appSettings.Get("ImportProcessingOptionsFileName");

                if (String.IsNullOrEmpty(inputRootPath))
                    inputRootPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (String.IsNullOrEmpty(inputSubDirectory))
                    inputSubDirectory = "WSImport";

                textBoxSelectedFileName.Text = Path.Combine(inputRootPath, inputSubDirectory);

                // If the folder cannot be created, the error is swallowed and the box falls back
                // to the root path alone. Until the user picks a file, the box holds a folder;
                // Browse uses it as its starting directory.
                DirectoryInfo inputDirectory = new DirectoryInfo(textBoxSelectedFileName.Text);
                if (!inputDirectory.Exists)
                {
                    try
                    { inputDirectory.Create(); }
                    catch
                    { textBoxSelectedFileName.Text = inputRootPath; }
                }
            }
            catch (Exception ex)
            { ExceptionHandler(ex); }
        }

        private void GetImportProcessingOptionsFromWindow()
        {
            try
            {
                // Both process flags are copied straight from their radio buttons, so both are
                // false when neither button is checked.
                _importProcessingOptions.ProcessFileForPersons = radioButtonProcessPersons.Checked;
                _importProcessingOptions.ProcessFileForCompanies = radioButtonProcessCompanies.Checked;
                _importProcessingOptions.LinkExistingCompaniesToNewPersons = checkBoxLinkCompanies.Checked;
                _importProcessingOptions.CreateNewCompaniesForNewPersonsWhenPossible = checkBoxCreateNewCompanies.Checked;

                // Checked in order Prompt, then Always, so any other state, including no button
                // checked, is stored as Never.
                if (radioButtonPersonsPrompt.Checked)
                    _importProcessingOptions.PersonsDupCheckWhen = NeverAlwaysPrompt.Prompt;
                else if (radioButtonPersonsAlways.Checked)
                    _importProcessingOptions.PersonsDupCheckWhen = NeverAlwaysPrompt.Always;
                else
                    _importProcessingOptions.PersonsDupCheckWhen = NeverAlwaysPrompt.Never;

                // Companies have no Prompt choice, so only Always or Never can be stored.
                if (radioButtonCompanyAlways.Checked)
                    _importProcessingOptions.CompanyDupCheckWhen = NeverAlwaysPrompt.Always;
                else
                    _importProcessingOptions.CompanyDupCheckWhen = NeverAlwaysPrompt.Never;
            }
            catch (Exception ex)
            { ExceptionHandler(ex); }
        }

        private void LoadImportProcessingOptionsToWindow()
        {
            try
            {
                try
                {
                    // The inner catch reports a failure while setting a control, and the outer
                    // finally resumes layout in every case.
                    this.SuspendLayout();

                    // Both process radio buttons share a parent, so checking one unchecks the
                    // other; when both flags are true, the companies button is set last and ends
                    // up checked. Setting Checked here raises no Click, so enabled states are not
                    // refreshed: Load follows this with SetFormWindowsStateForInput, but
                    // buttonEditSettings_Click does not.
                    radioButtonProcessPersons.Checked = _importProcessingOptions.ProcessFileForPersons;
                    radioButtonProcessCompanies.Checked = _importProcessingOptions.ProcessFileForCompanies;
                    checkBoxLinkCompanies.Checked = _importProcessingOptions.LinkExistingCompaniesToNewPersons;
                    checkBoxCreateNewCompanies.Checked = _importProcessingOptions.CreateNewCompaniesForNewPersonsWhenPossible;

                    if (_importProcessingOptions.PersonsDupCheckWhen == NeverAlwaysPrompt.Prompt)
                        radioButtonPersonsPrompt.Checked = true;
                    else if (_importProcessingOptions.PersonsDupCheckWhen == NeverAlwaysPrompt.Always)
                        radioButtonPersonsAlways.Checked = true;
                    else
                        radioButtonPersonsNever.Checked = true;

                    // Any company value other than Always is shown as Skip, because there is no
                    // Prompt button for companies.
                    if (_importProcessingOptions.CompanyDupCheckWhen == NeverAlwaysPrompt.Always)
                        radioButtonCompanyAlways.Checked = true;
                    else
                        radioButtonCompanyNever.Checked = true;
                }
                catch (Exception ex)
                { ExceptionHandler(ex); }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        private void SaveIPOToLocalAppDataXMLFile(ImportProcessingOptions importProcessingOptions)
        {
            try
            {
                // File.Create overwrites an existing settings file. Both callers pass the field
                // itself, so the serializer's type and the object written match. Any failure goes
                // to ExceptionHandler, and the "Settings Saved!" box is then not shown.
                XmlSerializer serializer = new XmlSerializer(_importProcessingOptions.GetType());
                string filePath = Path.Combine(WSErrLog.GetIxroDorAppDataDirectoryPath(), _importProcessingOptionsFileName);

                using (Stream stream = File.Create(filePath))
                {
                    serializer.Serialize(stream, importProcessingOptions);
                    stream.Close();
                }

                MessageBox.Show(this, "Settings Saved!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            { ExceptionHandler(ex, true); }
        }

        private ImportProcessingOptions GetIPOFromLocalAppDataXMLFile()
        {
            try
            {
                string filePath = Path.Combine(WSErrLog.GetIxroDorAppDataDirectoryPath(), _importProcessingOptionsFileName);
                // A missing file is the normal first-run case and quietly yields defaults. An
                // unreadable or malformed file is logged and shown as an error, and the user is
                // then told the defaults will be used.
                if (!File.Exists(filePath))
                    return new ImportProcessingOptions();

                XmlSerializer serializer = new XmlSerializer(typeof(ImportProcessingOptions));
                using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    ImportProcessingOptions importProcessingOptions = (ImportProcessingOptions)serializer.Deserialize(stream);
                    stream.Close();

                    return importProcessingOptions;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                MessageBox.Show("The default processing and CSV file settings will be used!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return new ImportProcessingOptions();
            }
        }
        #endregion form load and settings

        #region button clicks

        /// <summary>
        /// Select file and folder using stadard windows common dialog
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog opens at whatever path the box holds. RestoreDirectory puts the
                // process's current directory back after the dialog closes.
                openFileDialog1.InitialDirectory = textBoxSelectedFileName.Text;
                openFileDialog1.Filter = "CSV files (*.csv;*.txt)|*.csv;*.txt|All files (*.*)|*.*";
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.FileName = String.Empty;
                if (openFileDialog1.ShowDialog() == DialogResult.OK)             // get new file import folder
                {
                    // Picking a file runs the check at once, so after a successful check the
                    // Import button already reads Import File.
                    textBoxSelectedFileName.Text = openFileDialog1.FileName.ToString();
                    CheckFileAndGetColumnDisplayInfo(textBoxSelectedFileName.Text);
                }
            }
            catch (Exception ex)
            { ExceptionHandler(ex); }
        }

        /// <summary>
        /// Opens processing log using Windows file association for .log extensions
        /// </summary>
        private void buttonViewProcessingLog_Click(object sender, EventArgs e)
        {
            string filePath = null;

            // No specific method for this for whatever reason so the easy way is fine...
            const string company = "GarroNix";
            const string ixrodor = "IxroDor";

            // The path is the roaming ApplicationData folder, then two fixed folder names, then
            // the processing log name with ".log" added. DeleteLastProcessingResults writes its
            // WHERE clauses through WSLogFile under the same name constant.
            filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company);
            filePath = Path.Combine(filePath, ixrodor);
            filePath = Path.Combine(filePath, String.Format("{0}.log", WSMiscConst.WSImporterProcessingLogFileName));

            if (File.Exists(filePath))
                OpenWithFileAssociation(filePath);
            else
                MessageBox.Show(this, String.Format("Log not found: {0}", filePath), "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Opens error log using Windows file association for .log extensions
        /// </summary>
        private void buttonViewErrorLog_Click(object sender, EventArgs e)
        {
            // The error log path comes from WSErrLog, which the constructor sets up through
            // InitializeWorkingDirsAndLogFile.
            string filePath = WSErrLog.MyAppsLogFilePathAndName;
            if (File.Exists(filePath))
                OpenWithFileAssociation(filePath);
            else
                MessageBox.Show(this, String.Format("Log not found: {0}", filePath), "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Opens a file with the desktop's file association. Mono 6.8 finds xdg-open for a file
        /// that is not itself executable but never runs it, so on Unix xdg-open is started directly.
        /// </summary>
        private static void OpenWithFileAssociation(string filePath)
        {
            // The quotes keep the path as one argument to xdg-open even when it contains spaces.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", String.Format("\"{0}\"", filePath));
            else
                Process.Start(filePath);
        }

        /// <summary>
        /// If background thread is running, then issue cancel command, otherwise close form
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // While the worker runs, this only requests cancellation and the form stays open.
                // The worker has to notice the request; UpdateFinalResultsDisplay then reports the
                // outcome and relabels this button Close.
                if (backgroundFileImport.IsBusy)  // kill the backround import
                    backgroundFileImport.CancelAsync();
                else                             // no threads, just close form
                    Close();
            }
            catch (Exception ex)
            { ExceptionHandler(ex); }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            DeleteLastProcessingResults();
        }

        private void buttonEditSettings_Click(object sender, EventArgs e)
        {
            // Copying the controls first keeps on-screen choices that were not saved. The dialog
            // edits the same object through a ref, and the reload shows anything it changed.
            GetImportProcessingOptionsFromWindow();

            ImportSettings detailsSettingsWindow = new ImportSettings(ref _importProcessingOptions);
            detailsSettingsWindow.ShowDialog();

            LoadImportProcessingOptionsToWindow();
        }

        private void buttonSaveSettings_Click(object sender, EventArgs e)
        {
            // What is saved is what the controls currently show, not what was last loaded from the
            // file.
            GetImportProcessingOptionsFromWindow();
            SaveIPOToLocalAppDataXMLFile(_importProcessingOptions);
        }

        private void buttonDefaultSettings_Click(object sender, EventArgs e)
        {
            // Defaults come from the ImportProcessingOptions constructor. The window shows them at
            // once, but the file is overwritten only on Yes, so answering No leaves the saved
            // settings in place for the next start.
            _importProcessingOptions = new ImportProcessingOptions();  //   user wants stock settings returned
            LoadImportProcessingOptionsToWindow();

            if (DialogResult.Yes == MessageBox.Show(this, "The default import processing options have been restored.\n\nDo you also want to overwrite the previous settings file now?", "IxroDor File Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                SaveIPOToLocalAppDataXMLFile(_importProcessingOptions);
        }

        private void buttonWISTest_Click(object sender, EventArgs e)
        {
            // The checks run in order: service present, path given, file exists, length above
            // zero, then user confirmation. Each failure shows a box and returns before the file
            // is opened.
            if (localWIService == null)
            {
                MessageBox.Show(this, "WIS Web Service Reference is Null!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (string.IsNullOrEmpty(textBoxSelectedFileName.Text))
            {
                MessageBox.Show(this, "Please select a file!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            FileInfo selectedFile = new FileInfo(textBoxSelectedFileName.Text);
            if (!selectedFile.Exists)
            {
                MessageBox.Show(this, "File Not Found!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            long fileLength = selectedFile.Length;
            if (fileLength <= 0)
            {
                MessageBox.Show(this, "File is Empty!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            DialogResult result = MessageBox.Show(this, string.Format("COMFIRM:  Submit file to IxroDor Import Service?\r\n\r\n  Name:\t{0}\r\n  URL:\t{1}\r\n\r\nNote:  File name should begin with known 3 letter company identifier.", textBoxSelectedFileName.Text, localWIService.Url), "IxroDor File Import", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if(result != DialogResult.OK)
                return;
            
            // The whole file is read into memory in one call and sent with the file name minus its
            // extension as the identifier. Closing the reader also closes the underlying
            // FileStream.
            FileStream fileStream = new FileStream(textBoxSelectedFileName.Text, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fileStream);

            string serviceResponse = localWIService.SubmitFile(Path.GetFileNameWithoutExtension(textBoxSelectedFileName.Text), reader.ReadBytes((int)fileLength));
            reader.Close();
            // Only the exact text "OK" counts as success; any other reply, including an empty one,
            // is shown as the service's problem.
            if (serviceResponse == "OK")
                MessageBox.Show(this, "File successfully submitted!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(this, string.Format("Web service reported the following problem:\r\n\r\n\"{0}\"", serviceResponse), "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private FileImporter CreateFileImporter()
        {
            // Builds an importer bound to _loginInfo. A failure is shown and null is returned, and
            // both callers test for null before using the result.
            FileImporter localFileImporter = null;
            try
            {
                localFileImporter = new FileImporter(_loginInfo);
                if (localFileImporter == null)
                    throw new Exception("Failure Creating File Importer");

                return localFileImporter;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex,true);
                return null;
            }
        }

        /// <summary>
        /// Handles checking and importing.  Button text is toggle.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            // The first click for a file runs the check; after a successful check the label is
            // Import File, and the second click starts the import.
            try
            {
                if (buttonImport.Text == _importButtonOpenFileLabel)  // check file and get stuff
                    CheckFileAndGetColumnDisplayInfo(textBoxSelectedFileName.Text);
                else    // must be begin import
                {
                    // The name stored by the last successful check must equal the current box
                    // text. For example, if the file was checked and the path was then edited
                    // through code while the box was unfocused, the names differ and the import is
                    // refused.
                    if ((_lastFileNamePassed != textBoxSelectedFileName.Text) ||
                        (String.IsNullOrEmpty(_lastFileNamePassed)))        // reject if screen inputs changed
                    {
                        toolStripLabelProcessingStatus.Text = "Select File";
                        buttonImport.Text = _importButtonOpenFileLabel;
                        MessageBox.Show(this, "File Path/Name has changed since Column Display Info was last retreived.\r\n\r\nPlease re-select file.", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else                                   //  a valid Importer and column display items were retreived! 
                    {
                        // This is a second confirmation of the target database. Cancel closes the
                        // whole form, because the user is told to log in to the right database and
                        // restart.
                        string message = String.Format("CONFIRM: When you click OK, you will immediately begin importing this data into the this database:\r\n\r\nDatabase:  \t{0}\r\nUsername:\t{1}\r\n\r\nIf you are not ABSOLUTELY CERTAIN this is the correct database, please click CANCEL to halt this process.", _loginInfo.Database, _loginInfo.UserName);

                        if (DialogResult.OK != MessageBox.Show(this, message, "IxroDor File Import", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
                        {
                            MessageBox.Show(this, "Please login to the correct IxroDor database and restart this program.", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Close();
                            return;
                        }

                        // Order matters: the ID lists and IDs are cleared before the worker
                        // starts, so the importer fills empty lists and Delete covers only this
                        // run. The options are copied from the controls just before the start,
                        // because ImportFile clones them when it begins on the worker thread.
                        ResetImportExecutionVariables();
                        SetFormWindowsStateForProcessing();

                        pictureBox1.Visible = true;
                        pictureBox1.Enabled = true;

                        GetImportProcessingOptionsFromWindow();

                        //  begin the background-thread for un-interrupted GUI processing
                        backgroundFileImport.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // error handled above, just reset the button text
                buttonImport.Text = _importButtonOpenFileLabel;
                // The one-argument handler also shows a message box, so the user sees the error
                // after the button is reset.
                ExceptionHandler(ex);
            }
        } 
        #endregion Buttons

        /// <summary>
        /// Runs the importer's file check and shows the column preview. It returns true only when
        /// the importer accepted the file, and only then are _lastFileNamePassed and the Import
        /// File label set.
        /// </summary>
        private bool CheckFileAndGetColumnDisplayInfo(string fileName)
        {
            bool result = false;
            try
            {
                // Cleared first, so any failure below leaves the import step blocked until a check
                // succeeds.
                _lastFileNamePassed = string.Empty;

                string message = null;            //  No error.  Error messages returned from functions

                // Tests the text box path; a missing file stops the check before the form changes
                // state.
                if (!File.Exists(textBoxSelectedFileName.Text)) //  check to see if already deleted
                {
                    MessageBox.Show(this, "File Not Found", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                ResetImportExecutionVariables();        //  clear any remmnant stuff
                SetFormWindowsStateForProcessing();

                GetImportProcessingOptionsFromWindow();

                ColumnDisplayItems returnedColumnDisplayItems = null;
                // The importer works on a copy, so control changes made during the check cannot
                // affect it.
                ImportProcessingOptions localOptions = _importProcessingOptions.Clone();
                FileImporter localFileImporter = CreateFileImporter();
                if (localFileImporter == null)
                {
                    SetFormWindowsStateForInput();
                    buttonImport.Text = _importButtonOpenFileLabel;
                    return false;
                }

                result = localFileImporter.CheckFileAndGetColumnDisplayInfoCSV(textBoxSelectedFileName.Text, localOptions, ref returnedColumnDisplayItems, ref message);
                // Input state is restored before the preview is drawn, because
                // SetFormWindowsStateForInput clears the list and would otherwise wipe the
                // preview.
                SetFormWindowsStateForInput();

                if (result)
                {
                    //  the FileImporter initial file check was successful
                    FormatAndDisplayDataValuesList(returnedColumnDisplayItems, false);
                    _lastFileNamePassed = textBoxSelectedFileName.Text;
                    buttonImport.Text = _importButtonImportFileLabel;
                }
                if (!result)
                {
                    // A failure that comes with no message is reported with this importer-creation
                    // text.
                    if (String.IsNullOrEmpty(message))
                        message = "Unable to create FileImporter.\n\nProcessing halted.";

                    // This is the framework's duplicate-key message, passed through by the
                    // importer. It is matched by its start, because Mono adds " Key: <name>" to
                    // it, and shown here as a duplicate header-name problem.
                    if (message.StartsWith("An item with the same key has already been added.")) {
                        // Shown in place of the framework's duplicate-key text.
                        MessageBox.Show(this, "Check the import file. There are duplicate column header names.\n\n Fix the column header names and try again.", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                        MessageBox.Show(this, message, "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    buttonImport.Text = _importButtonOpenFileLabel;
                }
                return result;
            }
            catch (Exception ex)
            {
                // An exception is shown here. If the preview throws after a successful check, this
                // still returns true, but _lastFileNamePassed is still empty, so the import
                // remains blocked.
                ExceptionHandler(ex,true);
                return result;
            }
        }

        #region Backround Import

        private void ImportFile(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread started by RunWorkerAsync. Passing the worker and the event
            // args lets the importer report progress through the worker.
            ImportProcessingOptions localOptions = _importProcessingOptions.Clone();
            BackgroundWorker localBackgroundWorker = sender as BackgroundWorker;

            FileImporter localFileImporter = CreateFileImporter();
            // The importer adds the new IDs to the two ID lists. These lists are what the Delete
            // button later removes. If no importer could be made, e.Result stays null and the
            // completed handler shows no totals.
            if (localFileImporter != null)
                e.Result = localFileImporter.ImportFileCSVBackground(this.textBoxSelectedFileName.Text, localOptions, ref _idsPersonsInserted, ref _idsCompaniesInserted, localBackgroundWorker, e);
        }

        /// <summary>
        /// Processes the public progress setting for publishing the [count][.][[Value]] or [string] array 
        /// Intended to display column header display information when [count] = 0              
        /// </summary>
        private void HandleProgressChangedEvent(object sender, ProgressChangedEventArgs e)
        {
            // Progress codes used by the importer: DisplayDuplicate carries the ColumnDisplayItems,
            // RecordCount carries the rows-read count as UserState, and any other value clears the
            // list. BackgroundWorker
            // raises this event on the UI thread, so controls can be touched here directly.
            if (e.ProgressPercentage == ProgressChangedType.DisplayDuplicate)  //  only comes once!
            {
                // The type test ignores any other payload. The preview is drawn with NoWarnings
                // true, so no warning box interrupts the run, and the busy picture is hidden so
                // the list can be seen.
                if (e.UserState is ColumnDisplayItems)
                {
                    ColumnDisplayItems returnedArray = (ColumnDisplayItems)e.UserState;
                    FormatAndDisplayDataValuesList(returnedArray, true);

                    pictureBox1.Visible = false;
                    pictureBox1.Enabled = false;
                }
            }
            else if (e.ProgressPercentage == ProgressChangedType.RecordCount) //  every x records read
            {
                // Each count update shows the marquee, status label and busy picture again, in
                // case a preview update hid the picture.
                if (!toolStripProgressBar1.Visible)
                    toolStripProgressBar1.Visible = true;
                if (!toolStripLabelProcessingStatus.Visible)
                    toolStripLabelProcessingStatus.Visible = true;
                if (!pictureBox1.Enabled)
                    pictureBox1.Enabled = true;
                if (!pictureBox1.Visible)
                    pictureBox1.Visible = true;

                // For example, a UserState of 500 shows "Processing - Rows Read: 500".
                toolStripLabelProcessingStatus.Text = String.Format("Processing - Rows Read: {0}", e.UserState.ToString());
            }
            else        //  any other progress value clears the ListView
            {
                // ListView.Clear removes items and columns together.
                listViewDataValues.Clear();
                listViewDataValues.Columns.Clear();
            }

            //  Keep the window updated!
            this.Update();
        }

        /// <summary>
        /// Processes the worker completed events and updates the statusStrip
        /// </summary>
        private void UpdateFinalResultsDisplay(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the worker ends, whether it finished, failed or was
            // cancelled. An error or a cancellation gets its own box first, and then the list and
            // status line are reset in every case.
            try
            {
                if (e.Error != null)
                    MessageBox.Show(this, e.Error.Message, "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                else
                {
                    if (e.Cancelled)
                        MessageBox.Show(this, "Processing Cancelled by User", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); 
                }
                listViewDataValues.Items.Clear();
                listViewDataValues.Columns.Clear();
                toolStripLabelProcessingStatus.Text = "Processing Complete";

                pictureBox1.Visible = false;
                pictureBox1.Enabled = false;

                if (toolStripProgressBar1.Visible)
                    toolStripProgressBar1.Visible = false;

                // Totals are shown only when the worker returned an InputTotalResults; a worker
                // that failed or was cancelled has no Result to read, and a null or other result
                // skips them.
                if ((e.Error == null) && !e.Cancelled && (e.Result != null) && (e.Result is InputTotalResults))
                {
                    // DisplayFinalResults switches the form to results state and may show the
                    // Delete button.
                    InputTotalResults inputTotalResults = (InputTotalResults)e.Result;
                    DisplayFinalResults(inputTotalResults);

                    // A cancellation can also arrive as this exact LastErrorMessage text on a
                    // normal completion, and it then gets the same box as e.Cancelled. Any other
                    // non-empty message names the record count; for example, RecordsRead 120 gives
                    // "Processing ended unexpectedly at record 120!".
                    if (inputTotalResults.LastErrorMessage == "Processing cancelled by user!")
                        MessageBox.Show(this, "Processing Cancelled by User", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    else if (!String.IsNullOrEmpty(inputTotalResults.LastErrorMessage))
                        MessageBox.Show(this, String.Format("Processing ended unexpectedly at record {0}!\r\n\r\n{1}", inputTotalResults.RecordsRead, inputTotalResults.LastErrorMessage), "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                // Import is re-enabled and set back to the first step, so the next click checks
                // the file again before another import.
                buttonImport.Enabled = true;
                buttonImport.Text = _importButtonOpenFileLabel;
                buttonCancel.Text = _cancelButtonCloseLabel;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, String.Format("Error in UpdateFinalResultsDisplay!\r\n\r\n{0}", ex.Message), "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        #endregion Backround Import

        /// <summary>
        /// Format a preview of the import file's header columns and their corresponding first data row
        /// </summary>
        private void FormatAndDisplayDataValuesList(ColumnDisplayItems DisplayItems, bool NoWarnings)
        {
            try
            {
                // Each preview row holds three cells. Rows whose table name is one of the two skip
                // labels are counted and listed for the warning box.
                string[] outputArray;
                int notFound = 0;
                int notAllowed = 0;
                const int warningCountMax = 8;
                StringBuilder notFoundColumnNames = new StringBuilder(1024);
                StringBuilder notAllowedColumnNames = new StringBuilder(1024);

                // A null result returns before BeginUpdate, so the list is left as it was.
                if (DisplayItems == null)
                    return;                                        // backround worker error, box already displayed

                listViewDataValues.BeginUpdate();                  //  set for multiple updates to control
                listViewDataValues.Items.Clear();
                listViewDataValues.Columns.Clear();
                listViewDataValues.Columns.Add("Column Header", 120);
                listViewDataValues.Columns.Add("Table Name", 90);
                listViewDataValues.Columns.Add("Data Values", 260);

                // BeginUpdate before this loop and EndUpdate after it keep the list from redrawing
                // for every row.
                foreach (ColumnDisplayItem lineItem in DisplayItems)
                {
                    outputArray = new string[3] {  lineItem.ColumnName,
                                 lineItem.DBTableName,
                                 lineItem.ColumnValueFirstRow ,}; 
                    listViewDataValues.Items.Add(new ListViewItem(outputArray));

                    // LabelNotFound and LabelNotAllowed are the table names the importer puts on
                    // columns it will not import.
                    if (lineItem.DBTableName == WSMiscConst.LabelNotFound)
                    {
                        // Names are collected only while the count is below warningCountMax, that
                        // is for counts 1 to 7, so each kind lists at most seven names. The first
                        // name gets no leading line break.
                        notFound++;
                        if (notFound == 1)
                            notFoundColumnNames.AppendFormat("\t\t{0}", lineItem.ColumnName);
                        else
                           if (notFound < warningCountMax)
                               notFoundColumnNames.AppendFormat("\r\n\t\t{0}", lineItem.ColumnName);
                    }
                    else if (lineItem.DBTableName == WSMiscConst.LabelNotAllowed)
                    {
                        // Same rule as for unmatched columns, counted separately.
                        notAllowed++;
                        if (notAllowed == 1)
                            notAllowedColumnNames.AppendFormat("\t\t{0}", lineItem.ColumnName);
                        else
                            if (notAllowed < warningCountMax)
                                notAllowedColumnNames.AppendFormat("\r\n\t\t{0}", lineItem.ColumnName);
                    }
                }
                listViewDataValues.EndUpdate();
                if (notFound > 0 || notAllowed > 0)
                {
                    // With NoWarnings true, as during an import, no box is shown, but the rows
                    // still appear in the list.
                    if (!NoWarnings)
                    {
                        string notFoundString = string.Empty;
                        string notAllowedString = string.Empty;
                        if (notFound > 0)
                        {
                            notFoundString = string.Format("\n\n\t{0} Unmatched input columns:\n\n{1}", notFound, notFoundColumnNames.ToString());
                            // Example: with 10 unmatched columns, seven names are listed and then
                            // "(Plus 3 more, refer to list)", since 10 − 8 + 1 = 3.
                            if (notFound >= warningCountMax)
                                notFoundString = string.Format("{0}\r\n\t\t(Plus {1} more, refer to list)", notFoundString, (notFound - warningCountMax + 1).ToString());
                        }
                        if (notAllowed > 0)
                        {
                            notAllowedString = string.Format("\n\n\t{0} Unsupported input columns:\n\n{1}", notAllowed, notAllowedColumnNames.ToString());
                            if (notAllowed >= warningCountMax)
                                notAllowedString = string.Format("{0}\r\n\t\t(Plus {1} more, refer to list)", notAllowedString, (notAllowed - warningCountMax + 1).ToString());
                        }

                        // The total in the heading adds both kinds, so 2 unmatched and 1
                        // unsupported gives "there are 3 columns".
                        MessageBox.Show(this, string.Format("WARNING: there are {0} columns in this file which will be ignored!{1}{2}\r\n\r\nDo NOT import this file without understanding why these are here!", notFound + notAllowed, notFoundString, notAllowedString), "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception exc)
            { WSErrLog.ExceptionHandler(exc); throw exc; }
        }

        /// <summary>
        /// True when the preview list holds the given column mapped to the given table
        /// </summary>
        private bool ImportColumnsContain(string tableName, string columnName)
        {
            // Compares the column name (first cell) and the table name (second cell) ordinally,
            // ignoring case, and returns on the first row where both match. For example, "email"
            // with "persons" matches a row "EMAIL", "PERSONS".
            foreach (ListViewItem listItem in listViewDataValues.Items)
            {
                if (String.Compare(listItem.SubItems[0].Text, columnName, StringComparison.OrdinalIgnoreCase) == 0 &&
                    String.Compare(listItem.SubItems[1].Text, tableName, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            return false;
        }

        #region Results Display

        /// <summary>
        /// Just displays processing count results
        /// </summary>
        private void UpdateRowResultsDisplay(InputTotalResults inputTotalResults)
        {
            // Shows only the rows-read count from the results.
            toolStripLabelProcessingStatus.Text = String.Format("Processing, Rows Read: {0}", inputTotalResults.RecordsRead);
        }

        /// <summary>
        /// Display the final results of the processing 
        /// </summary>
        private void DisplayFinalResults(InputTotalResults inputTotalResults)
        {
            // Results state comes first; the list is then rebuilt as two unlabeled columns with
            // four groups: message, totals, skipped records and ID numbers.
            SetFormWindowsStateForResultsDisplay();

            listViewDataValues.Items.Clear();
            listViewDataValues.Columns.Clear();
            listViewDataValues.Groups.Clear();

            //  habe to do something here so the formatting of the listView does not suck!
            listViewDataValues.Columns.Add("", 220);
            listViewDataValues.Columns.Add("", 250);
            listViewDataValues.Enabled = true;

            //  Display information groups that will look seperated
            listViewDataValues.Groups.Add(new ListViewGroup("Import Message"));       
            listViewDataValues.Groups.Add(new ListViewGroup("Total Records"));
            listViewDataValues.Groups.Add(new ListViewGroup("Skipped Records"));
            listViewDataValues.Groups.Add(new ListViewGroup("First/Last ID Numbers"));

            // listItemsIndex is the index of the item just added, so its group can be set;
            // groupsIndex only moves forward through the four groups.
            int listItemsIndex = 0;
            int groupsIndex = 0;

            string[] infoDetails; 
            // A message goes in group 0. Without one, groupsIndex still steps past group 0, so
            // totals start in group 1 either way.
            if (!String.IsNullOrEmpty(inputTotalResults.LastErrorMessage))
            {
                infoDetails = new string[2]{  "Message", inputTotalResults.LastErrorMessage.ToString()}; 
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex++];
            }
            if (String.IsNullOrEmpty(inputTotalResults.LastErrorMessage))
                groupsIndex++;
            // Each count row is added only when its value is nonzero.
            if (inputTotalResults.RowResults.CountPersonsAddedToDatabase != 0)
            {
                infoDetails = new string[2] { "Persons Added to Database", inputTotalResults.RowResults.CountPersonsAddedToDatabase.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            if (inputTotalResults.RowResults.CountPersonsSkippedDuplicates != 0)
            {
                infoDetails = new string[2] { "Skipped Duplicate Persons Records", inputTotalResults.RowResults.CountPersonsSkippedDuplicates.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            if (inputTotalResults.RowResults.CountCompaniesAddedToDatabase != 0)
            {
                infoDetails = new string[2] { "Companies Added to Database", inputTotalResults.RowResults.CountCompaniesAddedToDatabase.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            if (inputTotalResults.RecordsRead != 0)
            {
                infoDetails = new string[2] { "Records Read", inputTotalResults.RecordsRead.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            // The step to the skipped-records group happens only when persons added, companies
            // added or records read is nonzero. Skipped duplicate persons alone do not trigger it,
            // and the skipped rows that follow then stay in group 1.
            if (inputTotalResults.RowResults.CountPersonsAddedToDatabase != 0 ||
                inputTotalResults.RowResults.CountCompaniesAddedToDatabase != 0 ||
                inputTotalResults.RecordsRead != 0)
                groupsIndex++;
            if (inputTotalResults.RecordsWrittenToSkippedFile != 0)
            {
                infoDetails = new string[2] { "Total Skipped Records", inputTotalResults.RecordsWrittenToSkippedFile.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            if (!String.IsNullOrEmpty(inputTotalResults.SkippedFilePathName))
            {
                infoDetails = new string[2] { "Skipped Records Written to File", Path.GetFileName(inputTotalResults.SkippedFilePathName) };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            // These two tests are complementary, so exactly one step is taken. Example: a message,
            // 50 persons added and no skipped file put the ID rows in group 3.
            if (inputTotalResults.SkippedFilePathName != null)
                groupsIndex++;
            if (inputTotalResults.SkippedFilePathName == null)
                groupsIndex++;
            if (inputTotalResults.FirstIDAssignedToPerson != 0)
            {
                infoDetails = new string[2] { "First ID Assigned to Persons", inputTotalResults.FirstIDAssignedToPerson.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            if (inputTotalResults.LastIDAssignedToPerson != 0)
            {
                infoDetails = new string[2] { "Last ID Assigned to Persons", inputTotalResults.LastIDAssignedToPerson.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            if (inputTotalResults.FirstIDAssignedToCompany != 0)
            {
                infoDetails = new string[2] { "First ID Assigned to Company", inputTotalResults.FirstIDAssignedToCompany.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            if (inputTotalResults.LastIDAssignedToCompany != 0)
            {
                infoDetails = new string[2] { "Last ID Assigned to Company", inputTotalResults.LastIDAssignedToCompany.ToString() };
                listViewDataValues.Items.Add(new ListViewItem(infoDetails));
                listViewDataValues.Items[listItemsIndex++].Group = listViewDataValues.Groups[groupsIndex];
            }
            // Delete is offered only when at least one person or company was added, and the first
            // and last IDs are stored only for a kind that had additions.
            if (inputTotalResults.RowResults.CountPersonsAddedToDatabase > 0 ||
                inputTotalResults.RowResults.CountCompaniesAddedToDatabase > 0)
            {
                if (inputTotalResults.RowResults.CountPersonsAddedToDatabase > 0)
                {
                    _firstIDAssignedToPerson = inputTotalResults.FirstIDAssignedToPerson;
                    _lastIDAssignedToPerson = inputTotalResults.LastIDAssignedToPerson;
                }
                if (inputTotalResults.RowResults.CountCompaniesAddedToDatabase > 0)
                {
                    _firstIDAssignedToCompany = inputTotalResults.FirstIDAssignedToCompany;
                    _lastIDAssignedToCompany = inputTotalResults.LastIDAssignedToCompany;
                }
                buttonDelete.Enabled = true;
                buttonDelete.Visible = true;
            }
        }
        #endregion

        #region delete last results

        private void ResetImportExecutionVariables()
        {
            // Runs before every check and every import, so leftover IDs from an earlier run never
            // reach a new one.
            _firstIDAssignedToPerson = 0;
            _lastIDAssignedToPerson = 0;
            _firstIDAssignedToCompany = 0;
            _lastIDAssignedToCompany = 0;

            // The lists are cleared here, and each run fills them again through the importer in
            // ImportFile.
            _idsPersonsInserted.Clear();
            _idsCompaniesInserted.Clear();
        }

        /// <summary>
        /// Builds a WHERE clause of ID ranges, collapsing consecutive IDs into one BETWEEN
        /// </summary>
        private string BuildDeleteWhereClause(ref List<int> idList)
        {
            // Only ascending runs of consecutive IDs are merged; an out-of-order or repeated ID
            // starts a new range. An empty list gives an empty string, which
            // DeleteLastProcessingResults tests for.
            try
            {
                StringBuilder whereClause = new StringBuilder();
                // Example: [5, 6, 7, 10] gives " (ID BETWEEN 5 AND 7) \r\nOR (ID BETWEEN 10 AND
                // 10)"; the first range gets an empty prefix and so begins with a space.
                for (int index = 0; index < idList.Count; index++)
                {
                    int firstId = idList[index];
                    int lastId = idList[index];
                    int runLength = 0;

                    while (index + runLength < idList.Count)
                    {
                        // The first comparison tests the ID against itself, so runLength is always
                        // at least 1 when the loop ends.
                        if (firstId + runLength != idList[index + runLength])
                            break;
                        lastId = idList[index + runLength++];
                    }

                    whereClause.AppendFormat("{0} (ID BETWEEN {1} AND {2})", index == 0 ? String.Empty : " \r\nOR", firstId.ToString(), lastId.ToString());
                    // Moves index to the last ID of the run, and the for loop's increment then
                    // steps to the first ID after it.
                    index += runLength - 1;
                }
                return whereClause.ToString();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Deletes the persons and companies inserted by the last import run
        /// </summary>
        private void DeleteLastProcessingResults()
        {
            WSLogFile processingLog = new WSLogFile(WSMiscConst.WSImporterProcessingLogFileName);
            StringBuilder logMessage = new StringBuilder(2048);
            StringBuilder personsSql = new StringBuilder(String.Empty, 2048);
            StringBuilder companiesSql = new StringBuilder(String.Empty, 2048);
            SqlConnection connection = null;
            SqlCommand command = null;
            string sqlText = null;
            string udfWhereClause = null;

            try
            {
                try
                {
                    // The text of _loginInfo serves as the connection string, so empty text aborts
                    // before anything is built.
                    if (String.IsNullOrEmpty(_loginInfo.ToString()))
                        throw new Exception("DeleteLastProcessingResults() called with null database connection!");

                    string personsWhereClause = BuildDeleteWhereClause(ref _idsPersonsInserted);
                    string companiesWhereClause = BuildDeleteWhereClause(ref _idsCompaniesInserted);

                    // When both lists are empty, this throws to the handler below and is shown as
                    // an error.
                    if (personsWhereClause.Length <= 0 && companiesWhereClause.Length <= 0)
                        throw new Exception("DeleteLastProcessingResults() called with no records recorded for deletion!");

                    // No is the default button. Declining returns before the connection opens and
                    // before any log text is built, so the finally block writes nothing.
                    if (DialogResult.Yes != MessageBox.Show(this, String.Format("WARNING: This will PERMANENTLY AND IRREVOCABLY DELETE these records from database={0}!\n\nAre you sure you want to PERMANENTLY DELETE the records you just inserted?", _loginInfo.Database), "IxroDor File Import", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
                        return;

                    connection = new SqlConnection(_loginInfo.ToString());
                    connection.Open();

                    // Dependent rows are removed before the PERSONS rows, and all seven statements
                    // go to the server as one batch in one ExecuteNonQuery. The persons batch runs
                    // before the companies batch, so if it throws, the companies batch is never
                    // sent and the error reaches ExceptionHandler.
                    if (!String.IsNullOrEmpty(personsWhereClause))
                    {
                        logMessage.AppendFormat("\r\n\r\nPersons \"WHERE\" clause being used:\r\n{0}", personsWhereClause);

                        personsSql.AppendFormat("DELETE FROM EMAILADDRESSES\nWHERE\n{0};", personsWhereClause);
                        personsSql.AppendFormat("\n\nDELETE FROM RESTEXT\nWHERE\n{0};", personsWhereClause);
                        personsSql.AppendFormat("\n\nDELETE FROM PERKEY\nWHERE\n{0};", personsWhereClause);
                        // The shared phone and lookup tables are also filtered on an entity type
                        // value, so only rows of this kind are matched for the IDs.
                        personsSql.AppendFormat("\n\nDELETE FROM PHONENUMBERS\nWHERE\nENTITYTYPE = '$PER$' AND {0};", personsWhereClause);
                        personsSql.AppendFormat("\n\nDELETE FROM CALLERIDLOOKUP\nWHERE\nENTITYTYPE = '$PER$' AND {0};", personsWhereClause);
                        // Replace turns every "ID" in the clause into "UDFENTID". For example,
                        // "(ID BETWEEN 5 AND 7)" becomes "(UDFENTID BETWEEN 5 AND 7)". The
                        // replacement covers the whole string, so the clause must not contain "ID"
                        // anywhere else.
                        udfWhereClause = personsWhereClause.Replace("ID", "UDFENTID");
                        personsSql.AppendFormat("\n\nDELETE FROM UDFDATA\nWHERE\nUDFENTITYTYPE = '$PER$' AND {0};", udfWhereClause);
                        personsSql.AppendFormat("\n\nDELETE FROM PERSONS\nWHERE\n{0};", personsWhereClause);

                        sqlText = personsSql.ToString();
                        command = new SqlCommand(sqlText, connection);
                        command.ExecuteNonQuery();
                    }

                    if (!String.IsNullOrEmpty(companiesWhereClause))
                    {
                        logMessage.AppendFormat("\r\n\r\nCompany \"WHERE\" clause being used:\r\n{0}", companiesWhereClause);

                        // The companies batch also deletes child rows before the COMPANY rows.
                        companiesSql.AppendFormat("\n\nDELETE FROM COMKEY\nWHERE\n{0};", companiesWhereClause);
                        companiesSql.AppendFormat("\n\nDELETE FROM PHONENUMBERS\nWHERE\nENTITYTYPE = '$COM$' AND {0};", companiesWhereClause);
                        companiesSql.AppendFormat("\n\nDELETE FROM CALLERIDLOOKUP\nWHERE\nENTITYTYPE = '$COM$' AND {0};", companiesWhereClause);
                        udfWhereClause = companiesWhereClause.Replace("ID", "UDFENTID");
                        companiesSql.AppendFormat("\n\nDELETE FROM UDFDATA\nWHERE\nUDFENTITYTYPE = '$COM$' AND {0};", udfWhereClause);
                        companiesSql.AppendFormat("\n\nDELETE FROM COMPANY\nWHERE\n{0};", companiesWhereClause);

                        sqlText = companiesSql.ToString();
                        command = new SqlCommand(sqlText, connection);
                        command.ExecuteNonQuery();
                    }

                    MessageBox.Show(this, "Records Deleted!", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Returning to input state hides the Delete button, so the same records cannot
                    // be sent for deletion again from the form.
                    SetFormWindowsStateForInput();
                }
                catch (Exception ex)
                { ExceptionHandler(ex); }
            }
            finally
            {
                // Runs on success, failure and early return alike. The connection is closed
                // whenever it was opened, and the log is written whenever a WHERE clause was added
                // to it, even if a batch then failed.
                if (command != null)
                    command = null;
                if (connection != null)
                {
                    connection.Close();
                    connection = null;
                }
                if (logMessage.Length > 0)
                    processingLog.WriteMsgToLogFile(logMessage.ToString());
            }
        }
        #endregion delete last results

        #region error handling

        /// <summary>
        /// The one-argument form still shows a message box (whine is true) but never closes the
        /// form; most handlers in this form call it.
        /// </summary>
        private void ExceptionHandler(Exception ex)
        { ExceptionHandler(ex, true, false); }

        private void ExceptionHandler(Exception ex, bool whine)
        { ExceptionHandler(ex, whine, false); }

        private void ExceptionHandler(Exception ex, bool whine, bool terminate)
        {
            string extraMessageAttached = string.Empty;
            try
            {
                WSErrLog.ExceptionHandler(ex);

                if (whine)
                {
                    // With terminate set, a note is added to the box and the form closes after the
                    // box is dismissed.
                    if (terminate)
                        extraMessageAttached = "\n\nWSImport will Terminate.";

                    //  class name must be derived, but is easy in this case!
                    Exception baseException = ex.GetBaseException();
                    // Taken from the innermost exception. TargetSite can be null, and the
                    // null-conditional reads then leave the type and method blank instead of
                    // throwing.
                    System.Reflection.MethodBase methodBase = baseException.TargetSite;

                    string classMethodInfo = String.Format("Method Class.Name: {0}.{1}\n", methodBase?.DeclaringType, methodBase?.Name);
                    string message = string.Format("{0} {1}{2}", classMethodInfo, ex.Message, extraMessageAttached);

                    MessageBox.Show(message, "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                if (terminate)
                    Close();

            }
            catch (Exception ext)
            {
                // If handling the error fails, the second error is logged and shown, and the form
                // is closed.
                WSErrLog.ExceptionHandler(ext);
                string message = String.Format("The error handler has encountered an internal problem:\n\n{0}\n\nWSImport will Terminate.", ext.Message);
                MessageBox.Show(message, "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Close();
            }
        }
        #endregion error handling

        #region private local storage

        private string _lastFileNamePassed = String.Empty; //  This is used to catch the case where textboxText has changed and the display is wrong
        private string _inputRootPath = String.Empty;
        private string _inputSubDirectory = String.Empty;

        /// <summary>
        /// Filled by the importer through the ref arguments in ImportFile, cleared by
        /// ResetImportExecutionVariables, and read by BuildDeleteWhereClause. They are written on
        /// the worker thread during a run, and the Delete button appears only after the run
        /// completes.
        /// </summary>
        private List<int> _idsPersonsInserted = new List<int>();
        private List<int> _idsCompaniesInserted = new List<int>();

        //  constructor
        public ImportBrowser()
        {
            try
            {
                // Order: controls, then the error log (a failure only warns), the common libraries
                // (a failure exits), the login (empty exits), the database-name warning, the
                // database confirmation (Cancel exits), and last the worker events.
                // Environment.Exit ends the process before the form ever shows; other exceptions
                // in this outer try are only logged.
                InitializeComponent();

                //
                //   Start the Error Logging file if possible.  
                //   Even if it cannot be created, errors can still be reported
                //
                string errorMessage;
                try
                { WSErrLog.InitializeWorkingDirsAndLogFile(WSMiscConst.WSImporterErrorLogFileName); }
                catch (Exception ex)
                {
                    // The log path is still read for the message, so the user sees where the log
                    // was meant to go.
                    errorMessage = String.Format("Unable to initialize WSImport Error Log File in directory:\n\n{0}\n\nProblem reported: {1}\n\nWSImport will operate normally unless other errors are encountered", WSErrLog.MyAppsLogFilePathAndName, ex.Message);
                    MessageBox.Show(this, errorMessage, "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                //
                //   Load the IxroDor common libraries.  Report error & exit if fail
                // 
                try
                {
                    // A false return and a thrown exception are both logged, shown and followed by
                    // an exit with code 0.
                    if (!WSProcWrapper.LoadWSCommonLibraries())
                    {
                        errorMessage = String.Format("The LoadWSCommonLibraries() function reported failure loading the common IxroDor Libraries required by WSImport.\n\nThis is probably an installation problem.  Make sure IxroDor is installed and operating correctly on this computer.  Once this has been done uninstall and reinstall WSImport if necessary.\n\nWSImport will now terminate.");
                        MessageBox.Show(this, errorMessage, "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        WSErrLog.ExceptionHandler(new Exception(errorMessage));
                        Environment.Exit(0);
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = String.Format("The LoadWSCommonLibraries() function threw an exception loading the common IxroDor Libraries required by WSImport.\n\nThis is probably an installation problem.  Make sure IxroDor is installed and operating correctly on this computer.  Once this has been done uninstall and reinstall WSImport if necessary.  The specific exception thrown was:\n\n\"{0}\"\n\nWSImport will now terminate.", ex.Message);
                    MessageBox.Show(this, errorMessage, "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    WSErrLog.ExceptionHandler(new Exception(errorMessage));
                    Environment.Exit(0);        // load.wsappslibraries() failed!!!! no point in continuing!!!
                }

                // Fills _loginInfo, which the importer and the delete both use. The struct's text
                // is never empty, so the returned connection string tells whether a login was had.
                if (String.IsNullOrEmpty(GetCurrentLoginAndInitStruct()))  //  this would have been done by login form, must do!
                {
                    // The login struct is needed by every importer and by the delete step, so the
                    // program cannot go on without it.
                    MessageBox.Show(this, "Unable to get database login information!\r\n\r\nPlease login to a IxroDor database and restart this program.", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Environment.Exit(0);
                }

                // A true result means the user declined to continue on the guarded database.
                if (CheckWarnRSIDataLogin(_loginInfo.ToString()))
                    Environment.Exit(0);

                string message = String.Format("CONFIRM: Your current IxroDor login is:\r\n\r\nDatabase:  \t{0}\r\nUsername:\t{1}\r\n\r\nIs this the correct database to import the new data into?", _loginInfo.Database, _loginInfo.UserName);
                // This confirmation happens once at start; buttonImport_Click asks again before
                // each import.
                if (DialogResult.OK != MessageBox.Show(this, message, "IxroDor File Import", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
                {
                    MessageBox.Show(this, "Please login to the correct IxroDor database and restart this program.", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Environment.Exit(0);
                }

                #region [backgroundFileImport events added]

                //  Hook backgroundFileImport background routines events
                backgroundFileImport.DoWork += new DoWorkEventHandler(ImportFile);
                // DoWork runs ImportFile on a worker thread, while ProgressChanged and
                // RunWorkerCompleted are raised back on the UI thread, which is why those two
                // handlers can touch controls.
                backgroundFileImport.ProgressChanged +=
                    new ProgressChangedEventHandler(HandleProgressChangedEvent);
                backgroundFileImport.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(UpdateFinalResultsDisplay);
                #endregion
                
                //  don't show diasabled button
                buttonWISTest.Enabled=false;
                // EnableAllStandardPushButtons saves and restores this state, so the button stays
                // hidden and disabled through every state change of the form.
                buttonWISTest.Visible = false;
                
            }
            catch (Exception ex)
            { WSErrLog.ExceptionHandler(ex); }
        }

        #endregion private members
    }
}
