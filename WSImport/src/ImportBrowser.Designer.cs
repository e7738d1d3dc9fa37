using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using WSImport.localhost;
using IxroDor.Importer;

namespace WSImport
{
    partial class ImportBrowser
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for DesignerSupport - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportBrowser));
            this.textBoxSelectedFileName = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonViewProcessingLog = new System.Windows.Forms.Button();
            this.radioButtonPersonsNever = new System.Windows.Forms.RadioButton();
            this.radioButtonPersonsAlways = new System.Windows.Forms.RadioButton();
            this.radioButtonPersonsPrompt = new System.Windows.Forms.RadioButton();
            this.listViewDataValues = new System.Windows.Forms.ListView();
            this.checkBoxLinkCompanies = new System.Windows.Forms.CheckBox();
            this.checkBoxCreateNewCompanies = new System.Windows.Forms.CheckBox();
            this.panelCompanyDuplicatesRBs = new System.Windows.Forms.Panel();
            this.radioButtonCompanyAlways = new System.Windows.Forms.RadioButton();
            this.radioButtonCompanyNever = new System.Windows.Forms.RadioButton();
            this.backgroundFileImport = new System.ComponentModel.BackgroundWorker();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripLabelProcessingStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.buttonEditSettings = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelCreatePersonsCompanies = new System.Windows.Forms.Panel();
            this.buttonDefaultSettings = new System.Windows.Forms.Button();
            this.buttonSaveSettings = new System.Windows.Forms.Button();
            this.panelPersonsDuplicatesRBs = new System.Windows.Forms.Panel();
            this.radioButtonProcessPersons = new System.Windows.Forms.RadioButton();
            this.radioButtonProcessCompanies = new System.Windows.Forms.RadioButton();
            this.buttonViewErrorLog = new System.Windows.Forms.Button();
            this.buttonWISTest = new System.Windows.Forms.Button();
            this.panelCompanyDuplicatesRBs.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelCreatePersonsCompanies.SuspendLayout();
            this.panelPersonsDuplicatesRBs.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxSelectedFileName
            // 
            this.textBoxSelectedFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSelectedFileName.Location = new System.Drawing.Point(24, 10);
            this.textBoxSelectedFileName.Name = "textBoxSelectedFileName";
            this.textBoxSelectedFileName.Size = new System.Drawing.Size(408, 20);
            this.textBoxSelectedFileName.TabIndex = 0;
            this.textBoxSelectedFileName.TextChanged += new System.EventHandler(this.textBoxSelectedFileName_TextChanged);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.Location = new System.Drawing.Point(438, 8);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(90, 23);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "Browse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(460, 476);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(63, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Close";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonImport
            // 
            this.buttonImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImport.Location = new System.Drawing.Point(388, 476);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(63, 23);
            this.buttonImport.TabIndex = 6;
            this.buttonImport.Text = "Import";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonViewProcessingLog
            // 
            this.buttonViewProcessingLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonViewProcessingLog.Location = new System.Drawing.Point(28, 476);
            this.buttonViewProcessingLog.Name = "buttonViewProcessingLog";
            this.buttonViewProcessingLog.Size = new System.Drawing.Size(118, 23);
            this.buttonViewProcessingLog.TabIndex = 4;
            this.buttonViewProcessingLog.Text = "View Processing Log";
            this.buttonViewProcessingLog.UseVisualStyleBackColor = true;
            this.buttonViewProcessingLog.Click += new System.EventHandler(this.buttonViewProcessingLog_Click);
            // 
            // radioButtonPersonsNever
            // 
            this.radioButtonPersonsNever.AutoSize = true;
            this.radioButtonPersonsNever.Location = new System.Drawing.Point(4, 5);
            this.radioButtonPersonsNever.Name = "radioButtonPersonsNever";
            this.radioButtonPersonsNever.Size = new System.Drawing.Size(46, 17);
            this.radioButtonPersonsNever.TabIndex = 0;
            this.radioButtonPersonsNever.TabStop = true;
            this.radioButtonPersonsNever.Text = "Skip";
            this.radioButtonPersonsNever.UseVisualStyleBackColor = true;
            // 
            // radioButtonPersonsAlways
            // 
            this.radioButtonPersonsAlways.AutoSize = true;
            this.radioButtonPersonsAlways.Location = new System.Drawing.Point(64, 5);
            this.radioButtonPersonsAlways.Name = "radioButtonPersonsAlways";
            this.radioButtonPersonsAlways.Size = new System.Drawing.Size(56, 17);
            this.radioButtonPersonsAlways.TabIndex = 1;
            this.radioButtonPersonsAlways.TabStop = true;
            this.radioButtonPersonsAlways.Text = "Create";
            this.radioButtonPersonsAlways.UseVisualStyleBackColor = true;
            // 
            // radioButtonPersonsPrompt
            // 
            this.radioButtonPersonsPrompt.AutoSize = true;
            this.radioButtonPersonsPrompt.Location = new System.Drawing.Point(128, 5);
            this.radioButtonPersonsPrompt.Name = "radioButtonPersonsPrompt";
            this.radioButtonPersonsPrompt.Size = new System.Drawing.Size(58, 17);
            this.radioButtonPersonsPrompt.TabIndex = 2;
            this.radioButtonPersonsPrompt.TabStop = true;
            this.radioButtonPersonsPrompt.Text = "Prompt";
            this.radioButtonPersonsPrompt.UseVisualStyleBackColor = true;
            // 
            // listViewDataValues
            // 
            this.listViewDataValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewDataValues.AutoArrange = false;
            this.listViewDataValues.FullRowSelect = true;
            this.listViewDataValues.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewDataValues.Location = new System.Drawing.Point(24, 198);
            this.listViewDataValues.MultiSelect = false;
            this.listViewDataValues.Name = "listViewDataValues";
            this.listViewDataValues.ShowItemToolTips = true;
            this.listViewDataValues.Size = new System.Drawing.Size(504, 263);
            this.listViewDataValues.TabIndex = 3;
            this.listViewDataValues.UseCompatibleStateImageBehavior = false;
            this.listViewDataValues.View = System.Windows.Forms.View.Details;
            // 
            // checkBoxLinkCompanies
            // 
            this.checkBoxLinkCompanies.AutoSize = true;
            this.checkBoxLinkCompanies.Location = new System.Drawing.Point(53, 56);
            this.checkBoxLinkCompanies.Name = "checkBoxLinkCompanies";
            this.checkBoxLinkCompanies.Size = new System.Drawing.Size(288, 17);
            this.checkBoxLinkCompanies.TabIndex = 2;
            this.checkBoxLinkCompanies.Text = "Link new persons to companies by name when possible";
            this.checkBoxLinkCompanies.UseVisualStyleBackColor = true;
            // 
            // checkBoxCreateNewCompanies
            // 
            this.checkBoxCreateNewCompanies.AutoSize = true;
            this.checkBoxCreateNewCompanies.Location = new System.Drawing.Point(53, 74);
            this.checkBoxCreateNewCompanies.Name = "checkBoxCreateNewCompanies";
            this.checkBoxCreateNewCompanies.Size = new System.Drawing.Size(234, 17);
            this.checkBoxCreateNewCompanies.TabIndex = 3;
            this.checkBoxCreateNewCompanies.Text = "Create new company records when possible";
            this.checkBoxCreateNewCompanies.UseVisualStyleBackColor = true;
            // 
            // panelCompanyDuplicatesRBs
            // 
            this.panelCompanyDuplicatesRBs.Controls.Add(this.radioButtonCompanyAlways);
            this.panelCompanyDuplicatesRBs.Controls.Add(this.radioButtonCompanyNever);
            this.panelCompanyDuplicatesRBs.Location = new System.Drawing.Point(89, 116);
            this.panelCompanyDuplicatesRBs.Name = "panelCompanyDuplicatesRBs";
            this.panelCompanyDuplicatesRBs.Size = new System.Drawing.Size(127, 28);
            this.panelCompanyDuplicatesRBs.TabIndex = 5;
            // 
            // radioButtonCompanyAlways
            // 
            this.radioButtonCompanyAlways.AutoSize = true;
            this.radioButtonCompanyAlways.Location = new System.Drawing.Point(64, 5);
            this.radioButtonCompanyAlways.Name = "radioButtonCompanyAlways";
            this.radioButtonCompanyAlways.Size = new System.Drawing.Size(56, 17);
            this.radioButtonCompanyAlways.TabIndex = 1;
            this.radioButtonCompanyAlways.TabStop = true;
            this.radioButtonCompanyAlways.Text = "Create";
            this.radioButtonCompanyAlways.UseVisualStyleBackColor = true;
            // 
            // radioButtonCompanyNever
            // 
            this.radioButtonCompanyNever.AutoSize = true;
            this.radioButtonCompanyNever.Location = new System.Drawing.Point(5, 5);
            this.radioButtonCompanyNever.Name = "radioButtonCompanyNever";
            this.radioButtonCompanyNever.Size = new System.Drawing.Size(46, 17);
            this.radioButtonCompanyNever.TabIndex = 0;
            this.radioButtonCompanyNever.TabStop = true;
            this.radioButtonCompanyNever.Text = "Skip";
            this.radioButtonCompanyNever.UseVisualStyleBackColor = true;
            // 
            // backgroundFileImport
            // 
            this.backgroundFileImport.WorkerReportsProgress = true;
            this.backgroundFileImport.WorkerSupportsCancellation = true;
            // 
            // buttonDelete
            // 
            this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDelete.Enabled = false;
            this.buttonDelete.Location = new System.Drawing.Point(295, 476);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(84, 23);
            this.buttonDelete.TabIndex = 21;
            this.buttonDelete.Text = "Delete Results";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelProcessingStatus,
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 511);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(558, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripLabelProcessingStatus
            // 
            this.toolStripLabelProcessingStatus.Name = "toolStripLabelProcessingStatus";
            this.toolStripLabelProcessingStatus.Size = new System.Drawing.Size(39, 17);
            this.toolStripLabelProcessingStatus.Text = "Ready";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(504, 17);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolStripProgressBar1.Visible = false;
            // 
            // buttonEditSettings
            // 
            this.buttonEditSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditSettings.Location = new System.Drawing.Point(371, 20);
            this.buttonEditSettings.Name = "buttonEditSettings";
            this.buttonEditSettings.Size = new System.Drawing.Size(105, 23);
            this.buttonEditSettings.TabIndex = 6;
            this.buttonEditSettings.Text = "Advanced Settings";
            this.buttonEditSettings.UseVisualStyleBackColor = true;
            this.buttonEditSettings.Click += new System.EventHandler(this.buttonEditSettings_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(175, 293);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(208, 40);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 24;
            this.pictureBox1.TabStop = false;
            // 
            // panelCreatePersonsCompanies
            // 
            this.panelCreatePersonsCompanies.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCreatePersonsCompanies.Controls.Add(this.buttonDefaultSettings);
            this.panelCreatePersonsCompanies.Controls.Add(this.buttonSaveSettings);
            this.panelCreatePersonsCompanies.Controls.Add(this.panelPersonsDuplicatesRBs);
            this.panelCreatePersonsCompanies.Controls.Add(this.radioButtonProcessCompanies);
            this.panelCreatePersonsCompanies.Controls.Add(this.buttonEditSettings);
            this.panelCreatePersonsCompanies.Controls.Add(this.radioButtonProcessPersons);
            this.panelCreatePersonsCompanies.Controls.Add(this.checkBoxLinkCompanies);
            this.panelCreatePersonsCompanies.Controls.Add(this.checkBoxCreateNewCompanies);
            this.panelCreatePersonsCompanies.Controls.Add(this.panelCompanyDuplicatesRBs);
            this.panelCreatePersonsCompanies.Location = new System.Drawing.Point(24, 36);
            this.panelCreatePersonsCompanies.Name = "panelCreatePersonsCompanies";
            this.panelCreatePersonsCompanies.Size = new System.Drawing.Size(504, 147);
            this.panelCreatePersonsCompanies.TabIndex = 2;
            // 
            // buttonDefaultSettings
            // 
            this.buttonDefaultSettings.Location = new System.Drawing.Point(371, 90);
            this.buttonDefaultSettings.Name = "buttonDefaultSettings";
            this.buttonDefaultSettings.Size = new System.Drawing.Size(105, 23);
            this.buttonDefaultSettings.TabIndex = 8;
            this.buttonDefaultSettings.Text = "Restore Defaults";
            this.buttonDefaultSettings.UseVisualStyleBackColor = true;
            this.buttonDefaultSettings.Click += new System.EventHandler(this.buttonDefaultSettings_Click);
            // 
            // buttonSaveSettings
            // 
            this.buttonSaveSettings.Location = new System.Drawing.Point(371, 55);
            this.buttonSaveSettings.Name = "buttonSaveSettings";
            this.buttonSaveSettings.Size = new System.Drawing.Size(105, 23);
            this.buttonSaveSettings.TabIndex = 7;
            this.buttonSaveSettings.Text = "Save All Settings";
            this.buttonSaveSettings.UseVisualStyleBackColor = true;
            this.buttonSaveSettings.Click += new System.EventHandler(this.buttonSaveSettings_Click);
            // 
            // panelPersonsDuplicatesRBs
            // 
            this.panelPersonsDuplicatesRBs.Controls.Add(this.radioButtonPersonsNever);
            this.panelPersonsDuplicatesRBs.Controls.Add(this.radioButtonPersonsAlways);
            this.panelPersonsDuplicatesRBs.Controls.Add(this.radioButtonPersonsPrompt);
            this.panelPersonsDuplicatesRBs.Location = new System.Drawing.Point(89, 29);
            this.panelPersonsDuplicatesRBs.Name = "panelPersonsDuplicatesRBs";
            this.panelPersonsDuplicatesRBs.Size = new System.Drawing.Size(189, 22);
            this.panelPersonsDuplicatesRBs.TabIndex = 1;
            // 
            // radioButtonProcessPersons
            // 
            this.radioButtonProcessPersons.AutoSize = true;
            this.radioButtonProcessPersons.Location = new System.Drawing.Point(21, 10);
            this.radioButtonProcessPersons.Name = "radioButtonProcessPersons";
            this.radioButtonProcessPersons.Size = new System.Drawing.Size(310, 17);
            this.radioButtonProcessPersons.TabIndex = 0;
            this.radioButtonProcessPersons.TabStop = true;
            this.radioButtonProcessPersons.Text = "Create person records.  When possible duplicates are found:";
            this.radioButtonProcessPersons.UseVisualStyleBackColor = true;
            this.radioButtonProcessPersons.Click += new System.EventHandler(this.radioButtonProcessPersons_Click);
            // 
            // radioButtonProcessCompanies
            // 
            this.radioButtonProcessCompanies.AutoSize = true;
            this.radioButtonProcessCompanies.Location = new System.Drawing.Point(21, 101);
            this.radioButtonProcessCompanies.Name = "radioButtonProcessCompanies";
            this.radioButtonProcessCompanies.Size = new System.Drawing.Size(321, 17);
            this.radioButtonProcessCompanies.TabIndex = 4;
            this.radioButtonProcessCompanies.TabStop = true;
            this.radioButtonProcessCompanies.Text = "Create company records.  When possible duplicates are found:";
            this.radioButtonProcessCompanies.UseVisualStyleBackColor = true;
            this.radioButtonProcessCompanies.Click += new System.EventHandler(this.radioButtonProcessCompanies_Click);
            // 
            // buttonViewErrorLog
            // 
            this.buttonViewErrorLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonViewErrorLog.Location = new System.Drawing.Point(155, 476);
            this.buttonViewErrorLog.Name = "buttonViewErrorLog";
            this.buttonViewErrorLog.Size = new System.Drawing.Size(89, 23);
            this.buttonViewErrorLog.TabIndex = 5;
            this.buttonViewErrorLog.Text = "View Error Log";
            this.buttonViewErrorLog.UseVisualStyleBackColor = true;
            this.buttonViewErrorLog.Click += new System.EventHandler(this.buttonViewErrorLog_Click);
            // 
            // buttonWISTest
            // 
            this.buttonWISTest.Location = new System.Drawing.Point(250, 476);
            this.buttonWISTest.Name = "buttonWISTest";
            this.buttonWISTest.Size = new System.Drawing.Size(39, 23);
            this.buttonWISTest.TabIndex = 25;
            this.buttonWISTest.Text = "WIS";
            this.buttonWISTest.UseVisualStyleBackColor = true;
            this.buttonWISTest.Click += new System.EventHandler(this.buttonWISTest_Click);
            // 
            // ImportBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(558, 533);
            this.Controls.Add(this.buttonWISTest);
            this.Controls.Add(this.buttonViewErrorLog);
            this.Controls.Add(this.panelCreatePersonsCompanies);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.listViewDataValues);
            this.Controls.Add(this.buttonViewProcessingLog);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBoxSelectedFileName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(542, 360);
            this.Name = "ImportBrowser";
            this.Text = "IxroDor Import";
            this.Load += new System.EventHandler(this.ImportBrowser_Load);
            this.panelCompanyDuplicatesRBs.ResumeLayout(false);
            this.panelCompanyDuplicatesRBs.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelCreatePersonsCompanies.ResumeLayout(false);
            this.panelCreatePersonsCompanies.PerformLayout();
            this.panelPersonsDuplicatesRBs.ResumeLayout(false);
            this.panelPersonsDuplicatesRBs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private TextBox textBoxSelectedFileName;
        private Button buttonBrowse;
        private OpenFileDialog openFileDialog1;
        private Button buttonCancel;
        private Button buttonImport;
        private Button buttonViewProcessingLog;
        private RadioButton radioButtonPersonsNever;
        private RadioButton radioButtonPersonsAlways;
        private RadioButton radioButtonPersonsPrompt;
        private ListView listViewDataValues;
        private CheckBox checkBoxLinkCompanies;
        private CheckBox checkBoxCreateNewCompanies;
        private Panel panelCompanyDuplicatesRBs;
        private BackgroundWorker backgroundFileImport;
        private Button buttonDelete;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripLabelProcessingStatus;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripProgressBar toolStripProgressBar1;
        private Button buttonEditSettings;
        private PictureBox pictureBox1;
        private Panel panelCreatePersonsCompanies;

        private RadioButton radioButtonProcessPersons;
        private RadioButton radioButtonProcessCompanies;
        private RadioButton radioButtonCompanyAlways;
        private RadioButton radioButtonCompanyNever;
        private Panel panelPersonsDuplicatesRBs;
        private Button buttonSaveSettings;
        private Button buttonViewErrorLog;
        private Button buttonDefaultSettings;
        private System.Windows.Forms.Button buttonWISTest;
    }
}
