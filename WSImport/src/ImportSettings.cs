/*
 * A modal settings dialog that edits an IxroDor import options object. The constructor stores the
 * options in _importProcessingOptions, builds the controls, and then InitializeOptions checks the
 * radio buttons that match the stored values. Pressing OK first checks the "Other" comment
 * character, then SetSelectedOptions writes every radio group back into the same field and closes
 * the form. Cancel closes the form without writing anything. Restore Defaults copies a freshly
 * constructed options object into the field and reruns InitializeOptions so the controls show the
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace WSImport
{
  /// <summary>
  /// Each panel holds one radio group, since WinForms groups radio buttons by their parent
  /// container. Checking one button in a panel therefore unchecks the others in that panel only.
  /// </summary>
  public class ImportSettings : Form
  {
    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.RadioButton radioButtonDoNotWriteSkippedRow;
    private System.Windows.Forms.RadioButton radioButtonWriteSkippedRow;
    private System.Windows.Forms.RadioButton radioButtonCancelProcessingValueTooLong;
    private System.Windows.Forms.RadioButton radioButtonTab;
    private System.Windows.Forms.RadioButton radioButtonComma;
    private System.Windows.Forms.RadioButton radioButtonDoubleQuotes;
    private System.Windows.Forms.RadioButton radioButtonSingleQuotes;
    private System.Windows.Forms.RadioButton radioButtonTruncateTextValueTooLong;
    private System.Windows.Forms.Panel panelSkippedRows;
    private System.Windows.Forms.Panel panelMaxLength;
    private System.Windows.Forms.Panel panelQuotes;
    private System.Windows.Forms.Panel panelDelimiter;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.RadioButton radioButtonSkipRecordValueTooLong;
    private System.Windows.Forms.Label labelQuotes;
    private System.Windows.Forms.Label labelDelimiter;
    private System.Windows.Forms.Label labelSkippedRows;
    private System.Windows.Forms.Label labelMaxLength;
    private System.Windows.Forms.Panel panelEscape;
    private System.Windows.Forms.RadioButton radioButtonEscapeSlash;
    private System.Windows.Forms.RadioButton radioButtonEscapeQuote;
    private System.Windows.Forms.Label labelEscape;
    private System.Windows.Forms.Panel panelComment;
    private System.Windows.Forms.Label labelComment;
    private System.Windows.Forms.TextBox textBoxCommentCharacterOther;
    private System.Windows.Forms.RadioButton radioButtonCommentPound;
    private System.Windows.Forms.RadioButton radioButtonCommentSemiColon;
    private System.Windows.Forms.Panel panelKWNotInDictionary;
    private System.Windows.Forms.Label labelKWNotInDictionary;
    private System.Windows.Forms.RadioButton radioButtonSkipKeyWordKWNotFound;
    private System.Windows.Forms.RadioButton radioButtonCancelProcessingKWNotFound;
    private System.Windows.Forms.RadioButton radioButtonSkipRecordKWNotFound;
    private System.Windows.Forms.Panel panelAdvancedOptions;
    private System.Windows.Forms.Label labelAdvancedOptions;
    private System.Windows.Forms.Panel panelInputFileOptions;
    private System.Windows.Forms.Label labelInputFileOptions;
    private System.Windows.Forms.RadioButton radioButtonCommentOther;
    private System.Windows.Forms.Button buttonRestoreDefaults;
    private System.Windows.Forms.Panel panelInvalidNumber;
    private System.Windows.Forms.Label labelInvalidNumber;
    private System.Windows.Forms.RadioButton radioButtonSkipFieldInvalidNumber;
    private System.Windows.Forms.RadioButton radioButtonCancelProcessingInvalidNumber;
    private System.Windows.Forms.RadioButton radioButtonSkipRecordInvalidNumber;
    private System.Windows.Forms.Panel panelInvalidDateTime;
    private System.Windows.Forms.Label labelInvalidDateTime;
    private System.Windows.Forms.RadioButton radioButtonSkipFieldInvalidDateTime;
    private System.Windows.Forms.RadioButton radioButtonInvalidDateTimeCancelProcessing;
    private System.Windows.Forms.RadioButton radioButtonSkipRecordInvalidDateTime;

    /// <summary>
    /// The options object that InitializeOptions reads from and that SetSelectedOptions and Restore
    /// Defaults write to. It is shared by all handlers for the life of the form.
    /// </summary>
    private IxroDor.Importer.ImportProcessingOptions _importProcessingOptions;
    

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOk = new System.Windows.Forms.Button();
      this.panelQuotes = new System.Windows.Forms.Panel();
      this.labelQuotes = new System.Windows.Forms.Label();
      this.radioButtonDoubleQuotes = new System.Windows.Forms.RadioButton();
      this.radioButtonSingleQuotes = new System.Windows.Forms.RadioButton();
      this.panelDelimiter = new System.Windows.Forms.Panel();
      this.labelDelimiter = new System.Windows.Forms.Label();
      this.radioButtonTab = new System.Windows.Forms.RadioButton();
      this.radioButtonComma = new System.Windows.Forms.RadioButton();
      this.panelSkippedRows = new System.Windows.Forms.Panel();
      this.labelSkippedRows = new System.Windows.Forms.Label();
      this.radioButtonWriteSkippedRow = new System.Windows.Forms.RadioButton();
      this.radioButtonDoNotWriteSkippedRow = new System.Windows.Forms.RadioButton();
      this.panelMaxLength = new System.Windows.Forms.Panel();
      this.labelMaxLength = new System.Windows.Forms.Label();
      this.radioButtonTruncateTextValueTooLong = new System.Windows.Forms.RadioButton();
      this.radioButtonCancelProcessingValueTooLong = new System.Windows.Forms.RadioButton();
      this.radioButtonSkipRecordValueTooLong = new System.Windows.Forms.RadioButton();
      this.panelEscape = new System.Windows.Forms.Panel();
      this.radioButtonEscapeSlash = new System.Windows.Forms.RadioButton();
      this.radioButtonEscapeQuote = new System.Windows.Forms.RadioButton();
      this.labelEscape = new System.Windows.Forms.Label();
      this.panelComment = new System.Windows.Forms.Panel();
      this.radioButtonCommentOther = new System.Windows.Forms.RadioButton();
      this.radioButtonCommentPound = new System.Windows.Forms.RadioButton();
      this.radioButtonCommentSemiColon = new System.Windows.Forms.RadioButton();
      this.textBoxCommentCharacterOther = new System.Windows.Forms.TextBox();
      this.labelComment = new System.Windows.Forms.Label();
      this.panelKWNotInDictionary = new System.Windows.Forms.Panel();
      this.labelKWNotInDictionary = new System.Windows.Forms.Label();
      this.radioButtonSkipKeyWordKWNotFound = new System.Windows.Forms.RadioButton();
      this.radioButtonCancelProcessingKWNotFound = new System.Windows.Forms.RadioButton();
      this.radioButtonSkipRecordKWNotFound = new System.Windows.Forms.RadioButton();
      this.panelAdvancedOptions = new System.Windows.Forms.Panel();
      this.labelAdvancedOptions = new System.Windows.Forms.Label();
      this.panelInputFileOptions = new System.Windows.Forms.Panel();
      this.labelInputFileOptions = new System.Windows.Forms.Label();
      this.buttonRestoreDefaults = new System.Windows.Forms.Button();
      this.panelInvalidNumber = new System.Windows.Forms.Panel();
      this.labelInvalidNumber = new System.Windows.Forms.Label();
      this.radioButtonSkipFieldInvalidNumber = new System.Windows.Forms.RadioButton();
      this.radioButtonCancelProcessingInvalidNumber = new System.Windows.Forms.RadioButton();
      this.radioButtonSkipRecordInvalidNumber = new System.Windows.Forms.RadioButton();
      this.panelInvalidDateTime = new System.Windows.Forms.Panel();
      this.labelInvalidDateTime = new System.Windows.Forms.Label();
      this.radioButtonSkipFieldInvalidDateTime = new System.Windows.Forms.RadioButton();
      this.radioButtonInvalidDateTimeCancelProcessing = new System.Windows.Forms.RadioButton();
      this.radioButtonSkipRecordInvalidDateTime = new System.Windows.Forms.RadioButton();
      this.panelQuotes.SuspendLayout();
      this.panelDelimiter.SuspendLayout();
      this.panelSkippedRows.SuspendLayout();
      this.panelMaxLength.SuspendLayout();
      this.panelEscape.SuspendLayout();
      this.panelComment.SuspendLayout();
      this.panelKWNotInDictionary.SuspendLayout();
      this.panelAdvancedOptions.SuspendLayout();
      this.panelInputFileOptions.SuspendLayout();
      this.panelInvalidNumber.SuspendLayout();
      this.panelInvalidDateTime.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.Location = new System.Drawing.Point(627, 374);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 4;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // buttonOk
      // 
      this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonOk.Location = new System.Drawing.Point(537, 374);
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.Size = new System.Drawing.Size(75, 23);
      this.buttonOk.TabIndex = 3;
      this.buttonOk.Text = "&OK";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
      // 
      // panelQuotes
      // 
      this.panelQuotes.Controls.Add(this.labelQuotes);
      this.panelQuotes.Controls.Add(this.radioButtonDoubleQuotes);
      this.panelQuotes.Controls.Add(this.radioButtonSingleQuotes);
      this.panelQuotes.Location = new System.Drawing.Point(7, 54);
      this.panelQuotes.Name = "panelQuotes";
      this.panelQuotes.Size = new System.Drawing.Size(678, 27);
      this.panelQuotes.TabIndex = 1;
      // 
      // labelQuotes
      // 
      this.labelQuotes.AutoSize = true;
      this.labelQuotes.Location = new System.Drawing.Point(33, 7);
      this.labelQuotes.Name = "labelQuotes";
      this.labelQuotes.Size = new System.Drawing.Size(357, 13);
      this.labelQuotes.TabIndex = 0;
      this.labelQuotes.Text = "When a delimiter character is used inside a field, the field is surrounded by:";
      this.labelQuotes.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // radioButtonDoubleQuotes
      // 
      this.radioButtonDoubleQuotes.AutoSize = true;
      this.radioButtonDoubleQuotes.Checked = true;
      this.radioButtonDoubleQuotes.Location = new System.Drawing.Point(395, 5);
      this.radioButtonDoubleQuotes.Name = "radioButtonDoubleQuotes";
      this.radioButtonDoubleQuotes.Size = new System.Drawing.Size(96, 17);
      this.radioButtonDoubleQuotes.TabIndex = 1;
      this.radioButtonDoubleQuotes.TabStop = true;
      this.radioButtonDoubleQuotes.Text = "Double Quotes";
      this.radioButtonDoubleQuotes.UseVisualStyleBackColor = true;
      // 
      // radioButtonSingleQuotes
      // 
      this.radioButtonSingleQuotes.AutoSize = true;
      this.radioButtonSingleQuotes.Location = new System.Drawing.Point(500, 5);
      this.radioButtonSingleQuotes.Name = "radioButtonSingleQuotes";
      this.radioButtonSingleQuotes.Size = new System.Drawing.Size(91, 17);
      this.radioButtonSingleQuotes.TabIndex = 2;
      this.radioButtonSingleQuotes.Text = "Single Quotes";
      this.radioButtonSingleQuotes.UseVisualStyleBackColor = true;
      // 
      // panelDelimiter
      // 
      this.panelDelimiter.Controls.Add(this.labelDelimiter);
      this.panelDelimiter.Controls.Add(this.radioButtonTab);
      this.panelDelimiter.Controls.Add(this.radioButtonComma);
      this.panelDelimiter.Location = new System.Drawing.Point(7, 27);
      this.panelDelimiter.Name = "panelDelimiter";
      this.panelDelimiter.Size = new System.Drawing.Size(678, 27);
      this.panelDelimiter.TabIndex = 0;
      // 
      // labelDelimiter
      // 
      this.labelDelimiter.AutoSize = true;
      this.labelDelimiter.Location = new System.Drawing.Point(68, 8);
      this.labelDelimiter.Name = "labelDelimiter";
      this.labelDelimiter.Size = new System.Drawing.Size(316, 13);
      this.labelDelimiter.TabIndex = 0;
      this.labelDelimiter.Text = "The fields in the input file are seperated by the delimiter character:";
      this.labelDelimiter.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // radioButtonTab
      // 
      this.radioButtonTab.AutoSize = true;
      this.radioButtonTab.Location = new System.Drawing.Point(500, 6);
      this.radioButtonTab.Name = "radioButtonTab";
      this.radioButtonTab.Size = new System.Drawing.Size(93, 17);
      this.radioButtonTab.TabIndex = 2;
      this.radioButtonTab.Text = "Tab Character";
      this.radioButtonTab.UseVisualStyleBackColor = true;
      // 
      // radioButtonComma
      // 
      this.radioButtonComma.AutoSize = true;
      this.radioButtonComma.Checked = true;
      this.radioButtonComma.Location = new System.Drawing.Point(395, 6);
      this.radioButtonComma.Name = "radioButtonComma";
      this.radioButtonComma.Size = new System.Drawing.Size(60, 17);
      this.radioButtonComma.TabIndex = 1;
      this.radioButtonComma.TabStop = true;
      this.radioButtonComma.Text = "Comma";
      this.radioButtonComma.UseVisualStyleBackColor = true;
      // 
      // panelSkippedRows
      // 
      this.panelSkippedRows.Controls.Add(this.labelSkippedRows);
      this.panelSkippedRows.Controls.Add(this.radioButtonWriteSkippedRow);
      this.panelSkippedRows.Controls.Add(this.radioButtonDoNotWriteSkippedRow);
      this.panelSkippedRows.Location = new System.Drawing.Point(7, 140);
      this.panelSkippedRows.Name = "panelSkippedRows";
      this.panelSkippedRows.Size = new System.Drawing.Size(678, 27);
      this.panelSkippedRows.TabIndex = 2;
      // 
      // labelSkippedRows
      // 
      this.labelSkippedRows.Location = new System.Drawing.Point(17, 7);
      this.labelSkippedRows.Name = "labelSkippedRows";
      this.labelSkippedRows.Size = new System.Drawing.Size(337, 13);
      this.labelSkippedRows.TabIndex = 7;
      this.labelSkippedRows.Text = "When input rows are skipped write those rows to a \"Skipped\" file:";
      this.labelSkippedRows.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // radioButtonWriteSkippedRow
      // 
      this.radioButtonWriteSkippedRow.AutoSize = true;
      this.radioButtonWriteSkippedRow.Checked = true;
      this.radioButtonWriteSkippedRow.Location = new System.Drawing.Point(365, 5);
      this.radioButtonWriteSkippedRow.Name = "radioButtonWriteSkippedRow";
      this.radioButtonWriteSkippedRow.Size = new System.Drawing.Size(135, 17);
      this.radioButtonWriteSkippedRow.TabIndex = 0;
      this.radioButtonWriteSkippedRow.TabStop = true;
      this.radioButtonWriteSkippedRow.Text = "Yes, create skipped file";
      this.radioButtonWriteSkippedRow.UseVisualStyleBackColor = true;
      // 
      // radioButtonDoNotWriteSkippedRow
      // 
      this.radioButtonDoNotWriteSkippedRow.AutoSize = true;
      this.radioButtonDoNotWriteSkippedRow.Location = new System.Drawing.Point(554, 5);
      this.radioButtonDoNotWriteSkippedRow.Name = "radioButtonDoNotWriteSkippedRow";
      this.radioButtonDoNotWriteSkippedRow.Size = new System.Drawing.Size(95, 17);
      this.radioButtonDoNotWriteSkippedRow.TabIndex = 1;
      this.radioButtonDoNotWriteSkippedRow.Text = "No, do not use";
      this.radioButtonDoNotWriteSkippedRow.UseVisualStyleBackColor = true;
      // 
      // panelMaxLength
      // 
      this.panelMaxLength.Controls.Add(this.labelMaxLength);
      this.panelMaxLength.Controls.Add(this.radioButtonTruncateTextValueTooLong);
      this.panelMaxLength.Controls.Add(this.radioButtonCancelProcessingValueTooLong);
      this.panelMaxLength.Controls.Add(this.radioButtonSkipRecordValueTooLong);
      this.panelMaxLength.Location = new System.Drawing.Point(7, 32);
      this.panelMaxLength.Name = "panelMaxLength";
      this.panelMaxLength.Size = new System.Drawing.Size(678, 27);
      this.panelMaxLength.TabIndex = 0;
      // 
      // labelMaxLength
      // 
      this.labelMaxLength.Location = new System.Drawing.Point(19, 7);
      this.labelMaxLength.Name = "labelMaxLength";
      this.labelMaxLength.Size = new System.Drawing.Size(335, 13);
      this.labelMaxLength.TabIndex = 0;
      this.labelMaxLength.Text = "When the input text is too long for the associated IxroDor Field:";
      this.labelMaxLength.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // radioButtonTruncateTextValueTooLong
      // 
      this.radioButtonTruncateTextValueTooLong.AutoSize = true;
      this.radioButtonTruncateTextValueTooLong.Location = new System.Drawing.Point(455, 5);
      this.radioButtonTruncateTextValueTooLong.Name = "radioButtonTruncateTextValueTooLong";
      this.radioButtonTruncateTextValueTooLong.Size = new System.Drawing.Size(92, 17);
      this.radioButtonTruncateTextValueTooLong.TabIndex = 2;
      this.radioButtonTruncateTextValueTooLong.Text = "Truncate Text";
      this.radioButtonTruncateTextValueTooLong.UseVisualStyleBackColor = true;
      // 
      // radioButtonCancelProcessingValueTooLong
      // 
      this.radioButtonCancelProcessingValueTooLong.AutoSize = true;
      this.radioButtonCancelProcessingValueTooLong.Location = new System.Drawing.Point(554, 5);
      this.radioButtonCancelProcessingValueTooLong.Name = "radioButtonCancelProcessingValueTooLong";
      this.radioButtonCancelProcessingValueTooLong.Size = new System.Drawing.Size(113, 17);
      this.radioButtonCancelProcessingValueTooLong.TabIndex = 3;
      this.radioButtonCancelProcessingValueTooLong.Text = "Cancel Processing";
      this.radioButtonCancelProcessingValueTooLong.UseVisualStyleBackColor = true;
      // 
      // radioButtonSkipRecordValueTooLong
      // 
      this.radioButtonSkipRecordValueTooLong.AutoSize = true;
      this.radioButtonSkipRecordValueTooLong.Checked = true;
      this.radioButtonSkipRecordValueTooLong.Location = new System.Drawing.Point(365, 5);
      this.radioButtonSkipRecordValueTooLong.Name = "radioButtonSkipRecordValueTooLong";
      this.radioButtonSkipRecordValueTooLong.Size = new System.Drawing.Size(84, 17);
      this.radioButtonSkipRecordValueTooLong.TabIndex = 1;
      this.radioButtonSkipRecordValueTooLong.TabStop = true;
      this.radioButtonSkipRecordValueTooLong.Text = "Skip Record";
      this.radioButtonSkipRecordValueTooLong.UseVisualStyleBackColor = true;
      // 
      // panelEscape
      // 
      this.panelEscape.Controls.Add(this.radioButtonEscapeSlash);
      this.panelEscape.Controls.Add(this.radioButtonEscapeQuote);
      this.panelEscape.Controls.Add(this.labelEscape);
      this.panelEscape.Location = new System.Drawing.Point(7, 81);
      this.panelEscape.Name = "panelEscape";
      this.panelEscape.Size = new System.Drawing.Size(678, 27);
      this.panelEscape.TabIndex = 2;
      // 
      // radioButtonEscapeSlash
      // 
      this.radioButtonEscapeSlash.AutoSize = true;
      this.radioButtonEscapeSlash.Location = new System.Drawing.Point(500, 5);
      this.radioButtonEscapeSlash.Name = "radioButtonEscapeSlash";
      this.radioButtonEscapeSlash.Size = new System.Drawing.Size(74, 17);
      this.radioButtonEscapeSlash.TabIndex = 2;
      this.radioButtonEscapeSlash.Text = "Backslash";
      this.radioButtonEscapeSlash.UseVisualStyleBackColor = true;
      // 
      // radioButtonEscapeQuote
      // 
      this.radioButtonEscapeQuote.AutoSize = true;
      this.radioButtonEscapeQuote.Checked = true;
      this.radioButtonEscapeQuote.Location = new System.Drawing.Point(395, 5);
      this.radioButtonEscapeQuote.Name = "radioButtonEscapeQuote";
      this.radioButtonEscapeQuote.Size = new System.Drawing.Size(93, 17);
      this.radioButtonEscapeQuote.TabIndex = 1;
      this.radioButtonEscapeQuote.TabStop = true;
      this.radioButtonEscapeQuote.Text = "Chosen Quote";
      this.radioButtonEscapeQuote.UseVisualStyleBackColor = true;
      // 
      // labelEscape
      // 
      this.labelEscape.AutoSize = true;
      this.labelEscape.Location = new System.Drawing.Point(37, 7);
      this.labelEscape.Name = "labelEscape";
      this.labelEscape.Size = new System.Drawing.Size(347, 13);
      this.labelEscape.TabIndex = 0;
      this.labelEscape.Text = "The \"escape\" character inserting quote characters inside a quoted field:";
      this.labelEscape.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // panelComment
      // 
      this.panelComment.Controls.Add(this.radioButtonCommentOther);
      this.panelComment.Controls.Add(this.radioButtonCommentPound);
      this.panelComment.Controls.Add(this.radioButtonCommentSemiColon);
      this.panelComment.Controls.Add(this.textBoxCommentCharacterOther);
      this.panelComment.Controls.Add(this.labelComment);
      this.panelComment.Location = new System.Drawing.Point(7, 108);
      this.panelComment.Name = "panelComment";
      this.panelComment.Size = new System.Drawing.Size(678, 27);
      this.panelComment.TabIndex = 3;
      // 
      // radioButtonCommentOther
      // 
      this.radioButtonCommentOther.AutoSize = true;
      this.radioButtonCommentOther.Location = new System.Drawing.Point(589, 5);
      this.radioButtonCommentOther.Name = "radioButtonCommentOther";
      this.radioButtonCommentOther.Size = new System.Drawing.Size(54, 17);
      this.radioButtonCommentOther.TabIndex = 3;
      this.radioButtonCommentOther.TabStop = true;
      this.radioButtonCommentOther.Text = "Other:";
      this.radioButtonCommentOther.UseVisualStyleBackColor = true;
      this.radioButtonCommentOther.CheckedChanged += new System.EventHandler(this.radioButtonCommentOther_CheckedChanged);
      // 
      // radioButtonCommentPound
      // 
      this.radioButtonCommentPound.AutoSize = true;
      this.radioButtonCommentPound.Location = new System.Drawing.Point(500, 5);
      this.radioButtonCommentPound.Name = "radioButtonCommentPound";
      this.radioButtonCommentPound.Size = new System.Drawing.Size(76, 17);
      this.radioButtonCommentPound.TabIndex = 2;
      this.radioButtonCommentPound.TabStop = true;
      this.radioButtonCommentPound.Text = "Pound \"#\"";
      this.radioButtonCommentPound.UseVisualStyleBackColor = true;
      // 
      // radioButtonCommentSemiColon
      // 
      this.radioButtonCommentSemiColon.AutoSize = true;
      this.radioButtonCommentSemiColon.Location = new System.Drawing.Point(395, 5);
      this.radioButtonCommentSemiColon.Name = "radioButtonCommentSemiColon";
      this.radioButtonCommentSemiColon.Size = new System.Drawing.Size(90, 17);
      this.radioButtonCommentSemiColon.TabIndex = 1;
      this.radioButtonCommentSemiColon.TabStop = true;
      this.radioButtonCommentSemiColon.Text = "Semicolon \";\"";
      this.radioButtonCommentSemiColon.UseVisualStyleBackColor = true;
      // 
      // textBoxCommentCharacterOther
      // 
      this.textBoxCommentCharacterOther.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBoxCommentCharacterOther.Location = new System.Drawing.Point(643, 3);
      this.textBoxCommentCharacterOther.Name = "textBoxCommentCharacterOther";
      this.textBoxCommentCharacterOther.Size = new System.Drawing.Size(24, 20);
      this.textBoxCommentCharacterOther.TabIndex = 4;
      this.textBoxCommentCharacterOther.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.textBoxCommentCharacterOther.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCommentCharacterOther_KeyPress);
      // 
      // labelComment
      // 
      this.labelComment.AutoSize = true;
      this.labelComment.Location = new System.Drawing.Point(16, 7);
      this.labelComment.Name = "labelComment";
      this.labelComment.Size = new System.Drawing.Size(368, 13);
      this.labelComment.TabIndex = 0;
      this.labelComment.Text = "The \"comment\" character used in 1st position of the 1st field to ignore a row:";
      this.labelComment.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // panelKWNotInDictionary
      // 
      this.panelKWNotInDictionary.Controls.Add(this.labelKWNotInDictionary);
      this.panelKWNotInDictionary.Controls.Add(this.radioButtonSkipKeyWordKWNotFound);
      this.panelKWNotInDictionary.Controls.Add(this.radioButtonCancelProcessingKWNotFound);
      this.panelKWNotInDictionary.Controls.Add(this.radioButtonSkipRecordKWNotFound);
      this.panelKWNotInDictionary.Location = new System.Drawing.Point(7, 113);
      this.panelKWNotInDictionary.Name = "panelKWNotInDictionary";
      this.panelKWNotInDictionary.Size = new System.Drawing.Size(678, 27);
      this.panelKWNotInDictionary.TabIndex = 1;
      // 
      // labelKWNotInDictionary
      // 
      this.labelKWNotInDictionary.Location = new System.Drawing.Point(14, 7);
      this.labelKWNotInDictionary.Name = "labelKWNotInDictionary";
      this.labelKWNotInDictionary.Size = new System.Drawing.Size(340, 13);
      this.labelKWNotInDictionary.TabIndex = 0;
      this.labelKWNotInDictionary.Text = "When a key word column\'s value is not in the Key Word Dictionary:";
      this.labelKWNotInDictionary.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // radioButtonSkipKeyWordKWNotFound
      // 
      this.radioButtonSkipKeyWordKWNotFound.AutoSize = true;
      this.radioButtonSkipKeyWordKWNotFound.Location = new System.Drawing.Point(455, 5);
      this.radioButtonSkipKeyWordKWNotFound.Name = "radioButtonSkipKeyWordKWNotFound";
      this.radioButtonSkipKeyWordKWNotFound.Size = new System.Drawing.Size(96, 17);
      this.radioButtonSkipKeyWordKWNotFound.TabIndex = 2;
      this.radioButtonSkipKeyWordKWNotFound.Text = "Skip Key Word";
      this.radioButtonSkipKeyWordKWNotFound.UseVisualStyleBackColor = true;
      // 
      // radioButtonCancelProcessingKWNotFound
      // 
      this.radioButtonCancelProcessingKWNotFound.AutoSize = true;
      this.radioButtonCancelProcessingKWNotFound.Location = new System.Drawing.Point(554, 5);
      this.radioButtonCancelProcessingKWNotFound.Name = "radioButtonCancelProcessingKWNotFound";
      this.radioButtonCancelProcessingKWNotFound.Size = new System.Drawing.Size(113, 17);
      this.radioButtonCancelProcessingKWNotFound.TabIndex = 3;
      this.radioButtonCancelProcessingKWNotFound.Text = "Cancel Processing";
      this.radioButtonCancelProcessingKWNotFound.UseVisualStyleBackColor = true;
      // 
      // radioButtonSkipRecordKWNotFound
      // 
      this.radioButtonSkipRecordKWNotFound.AutoSize = true;
      this.radioButtonSkipRecordKWNotFound.Checked = true;
      this.radioButtonSkipRecordKWNotFound.Location = new System.Drawing.Point(365, 5);
      this.radioButtonSkipRecordKWNotFound.Name = "radioButtonSkipRecordKWNotFound";
      this.radioButtonSkipRecordKWNotFound.Size = new System.Drawing.Size(84, 17);
      this.radioButtonSkipRecordKWNotFound.TabIndex = 1;
      this.radioButtonSkipRecordKWNotFound.TabStop = true;
      this.radioButtonSkipRecordKWNotFound.Text = "Skip Record";
      this.radioButtonSkipRecordKWNotFound.UseVisualStyleBackColor = true;
      // 
      // panelAdvancedOptions
      // 
      this.panelAdvancedOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelAdvancedOptions.Controls.Add(this.panelInvalidDateTime);
      this.panelAdvancedOptions.Controls.Add(this.panelInvalidNumber);
      this.panelAdvancedOptions.Controls.Add(this.labelAdvancedOptions);
      this.panelAdvancedOptions.Controls.Add(this.panelKWNotInDictionary);
      this.panelAdvancedOptions.Controls.Add(this.panelMaxLength);
      this.panelAdvancedOptions.Controls.Add(this.panelSkippedRows);
      this.panelAdvancedOptions.Location = new System.Drawing.Point(12, 19);
      this.panelAdvancedOptions.Name = "panelAdvancedOptions";
      this.panelAdvancedOptions.Size = new System.Drawing.Size(697, 180);
      this.panelAdvancedOptions.TabIndex = 0;
      // 
      // labelAdvancedOptions
      // 
      this.labelAdvancedOptions.AutoSize = true;
      this.labelAdvancedOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelAdvancedOptions.Location = new System.Drawing.Point(259, 9);
      this.labelAdvancedOptions.Name = "labelAdvancedOptions";
      this.labelAdvancedOptions.Size = new System.Drawing.Size(177, 13);
      this.labelAdvancedOptions.TabIndex = 0;
      this.labelAdvancedOptions.Text = "Advanced Processing Options";
      // 
      // panelInputFileOptions
      // 
      this.panelInputFileOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelInputFileOptions.Controls.Add(this.labelInputFileOptions);
      this.panelInputFileOptions.Controls.Add(this.panelDelimiter);
      this.panelInputFileOptions.Controls.Add(this.panelComment);
      this.panelInputFileOptions.Controls.Add(this.panelQuotes);
      this.panelInputFileOptions.Controls.Add(this.panelEscape);
      this.panelInputFileOptions.Location = new System.Drawing.Point(12, 211);
      this.panelInputFileOptions.Name = "panelInputFileOptions";
      this.panelInputFileOptions.Size = new System.Drawing.Size(697, 146);
      this.panelInputFileOptions.TabIndex = 1;
      // 
      // labelInputFileOptions
      // 
      this.labelInputFileOptions.AutoSize = true;
      this.labelInputFileOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelInputFileOptions.Location = new System.Drawing.Point(294, 6);
      this.labelInputFileOptions.Name = "labelInputFileOptions";
      this.labelInputFileOptions.Size = new System.Drawing.Size(107, 13);
      this.labelInputFileOptions.TabIndex = 0;
      this.labelInputFileOptions.Text = "Input File Options";
      // 
      // buttonRestoreDefaults
      // 
      this.buttonRestoreDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buttonRestoreDefaults.Location = new System.Drawing.Point(20, 374);
      this.buttonRestoreDefaults.Name = "buttonRestoreDefaults";
      this.buttonRestoreDefaults.Size = new System.Drawing.Size(107, 23);
      this.buttonRestoreDefaults.TabIndex = 2;
      this.buttonRestoreDefaults.Text = "Restore Defaults";
      this.buttonRestoreDefaults.UseVisualStyleBackColor = true;
      this.buttonRestoreDefaults.Click += new System.EventHandler(this.buttonRestoreDefaults_Click);
      // 
      // panelInvalidNumber
      // 
      this.panelInvalidNumber.Controls.Add(this.labelInvalidNumber);
      this.panelInvalidNumber.Controls.Add(this.radioButtonSkipFieldInvalidNumber);
      this.panelInvalidNumber.Controls.Add(this.radioButtonCancelProcessingInvalidNumber);
      this.panelInvalidNumber.Controls.Add(this.radioButtonSkipRecordInvalidNumber);
      this.panelInvalidNumber.Location = new System.Drawing.Point(7, 59);
      this.panelInvalidNumber.Name = "panelInvalidNumber";
      this.panelInvalidNumber.Size = new System.Drawing.Size(678, 27);
      this.panelInvalidNumber.TabIndex = 5;
      // 
      // labelInvalidNumber
      // 
      this.labelInvalidNumber.Location = new System.Drawing.Point(19, 7);
      this.labelInvalidNumber.Name = "labelInvalidNumber";
      this.labelInvalidNumber.Size = new System.Drawing.Size(335, 13);
      this.labelInvalidNumber.TabIndex = 0;
      this.labelInvalidNumber.Text = "When a non-numeric value is found in a numeric column/field:";
      this.labelInvalidNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // radioButtonSkipFieldInvalidNumber
      // 
      this.radioButtonSkipFieldInvalidNumber.AutoSize = true;
      this.radioButtonSkipFieldInvalidNumber.Location = new System.Drawing.Point(455, 5);
      this.radioButtonSkipFieldInvalidNumber.Name = "radioButtonSkipFieldInvalidNumber";
      this.radioButtonSkipFieldInvalidNumber.Size = new System.Drawing.Size(71, 17);
      this.radioButtonSkipFieldInvalidNumber.TabIndex = 2;
      this.radioButtonSkipFieldInvalidNumber.Text = "Skip Field";
      this.radioButtonSkipFieldInvalidNumber.UseVisualStyleBackColor = true;
      // 
      // radioButtonCancelProcessingInvalidNumber
      // 
      this.radioButtonCancelProcessingInvalidNumber.AutoSize = true;
      this.radioButtonCancelProcessingInvalidNumber.Location = new System.Drawing.Point(554, 5);
      this.radioButtonCancelProcessingInvalidNumber.Name = "radioButtonCancelProcessingInvalidNumber";
      this.radioButtonCancelProcessingInvalidNumber.Size = new System.Drawing.Size(113, 17);
      this.radioButtonCancelProcessingInvalidNumber.TabIndex = 3;
      this.radioButtonCancelProcessingInvalidNumber.Text = "Cancel Processing";
      this.radioButtonCancelProcessingInvalidNumber.UseVisualStyleBackColor = true;
      // 
      // radioButtonSkipRecordInvalidNumber
      // 
      this.radioButtonSkipRecordInvalidNumber.AutoSize = true;
      this.radioButtonSkipRecordInvalidNumber.Checked = true;
      this.radioButtonSkipRecordInvalidNumber.Location = new System.Drawing.Point(365, 5);
      this.radioButtonSkipRecordInvalidNumber.Name = "radioButtonSkipRecordInvalidNumber";
      this.radioButtonSkipRecordInvalidNumber.Size = new System.Drawing.Size(84, 17);
      this.radioButtonSkipRecordInvalidNumber.TabIndex = 1;
      this.radioButtonSkipRecordInvalidNumber.TabStop = true;
      this.radioButtonSkipRecordInvalidNumber.Text = "Skip Record";
      this.radioButtonSkipRecordInvalidNumber.UseVisualStyleBackColor = true;
      // 
      // panelInvalidDateTime
      // 
      this.panelInvalidDateTime.Controls.Add(this.labelInvalidDateTime);
      this.panelInvalidDateTime.Controls.Add(this.radioButtonSkipFieldInvalidDateTime);
      this.panelInvalidDateTime.Controls.Add(this.radioButtonInvalidDateTimeCancelProcessing);
      this.panelInvalidDateTime.Controls.Add(this.radioButtonSkipRecordInvalidDateTime);
      this.panelInvalidDateTime.Location = new System.Drawing.Point(7, 86);
      this.panelInvalidDateTime.Name = "panelInvalidDateTime";
      this.panelInvalidDateTime.Size = new System.Drawing.Size(678, 27);
      this.panelInvalidDateTime.TabIndex = 5;
      // 
      // labelInvalidDateTime
      // 
      this.labelInvalidDateTime.Location = new System.Drawing.Point(19, 7);
      this.labelInvalidDateTime.Name = "labelInvalidDateTime";
      this.labelInvalidDateTime.Size = new System.Drawing.Size(335, 13);
      this.labelInvalidDateTime.TabIndex = 0;
      this.labelInvalidDateTime.Text = "When an invalid date/time value is found in a date/time column/field:";
      this.labelInvalidDateTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // radioButtonSkipFieldInvalidDateTime
      // 
      this.radioButtonSkipFieldInvalidDateTime.AutoSize = true;
      this.radioButtonSkipFieldInvalidDateTime.Location = new System.Drawing.Point(455, 5);
      this.radioButtonSkipFieldInvalidDateTime.Name = "radioButtonSkipFieldInvalidDateTime";
      this.radioButtonSkipFieldInvalidDateTime.Size = new System.Drawing.Size(71, 17);
      this.radioButtonSkipFieldInvalidDateTime.TabIndex = 2;
      this.radioButtonSkipFieldInvalidDateTime.Text = "Skip Field";
      this.radioButtonSkipFieldInvalidDateTime.UseVisualStyleBackColor = true;
      // 
      // radioButtonInvalidDateTimeCancelProcessing
      // 
      this.radioButtonInvalidDateTimeCancelProcessing.AutoSize = true;
      this.radioButtonInvalidDateTimeCancelProcessing.Location = new System.Drawing.Point(554, 5);
      this.radioButtonInvalidDateTimeCancelProcessing.Name = "radioButtonInvalidDateTimeCancelProcessing";
      this.radioButtonInvalidDateTimeCancelProcessing.Size = new System.Drawing.Size(113, 17);
      this.radioButtonInvalidDateTimeCancelProcessing.TabIndex = 3;
      this.radioButtonInvalidDateTimeCancelProcessing.Text = "Cancel Processing";
      this.radioButtonInvalidDateTimeCancelProcessing.UseVisualStyleBackColor = true;
      // 
      // radioButtonSkipRecordInvalidDateTime
      // 
      this.radioButtonSkipRecordInvalidDateTime.AutoSize = true;
      this.radioButtonSkipRecordInvalidDateTime.Checked = true;
      this.radioButtonSkipRecordInvalidDateTime.Location = new System.Drawing.Point(365, 5);
      this.radioButtonSkipRecordInvalidDateTime.Name = "radioButtonSkipRecordInvalidDateTime";
      this.radioButtonSkipRecordInvalidDateTime.Size = new System.Drawing.Size(84, 17);
      this.radioButtonSkipRecordInvalidDateTime.TabIndex = 1;
      this.radioButtonSkipRecordInvalidDateTime.TabStop = true;
      this.radioButtonSkipRecordInvalidDateTime.Text = "Skip Record";
      this.radioButtonSkipRecordInvalidDateTime.UseVisualStyleBackColor = true;
      // 
      // ImportSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.ClientSize = new System.Drawing.Size(720, 409);
      this.Controls.Add(this.buttonRestoreDefaults);
      this.Controls.Add(this.panelInputFileOptions);
      this.Controls.Add(this.panelAdvancedOptions);
      this.Controls.Add(this.buttonOk);
      this.Controls.Add(this.buttonCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ImportSettings";
      this.Text = "Import Settings";
      this.panelQuotes.ResumeLayout(false);
      this.panelQuotes.PerformLayout();
      this.panelDelimiter.ResumeLayout(false);
      this.panelDelimiter.PerformLayout();
      this.panelSkippedRows.ResumeLayout(false);
      this.panelSkippedRows.PerformLayout();
      this.panelMaxLength.ResumeLayout(false);
      this.panelMaxLength.PerformLayout();
      this.panelEscape.ResumeLayout(false);
      this.panelEscape.PerformLayout();
      this.panelComment.ResumeLayout(false);
      this.panelComment.PerformLayout();
      this.panelKWNotInDictionary.ResumeLayout(false);
      this.panelKWNotInDictionary.PerformLayout();
      this.panelAdvancedOptions.ResumeLayout(false);
      this.panelAdvancedOptions.PerformLayout();
      this.panelInputFileOptions.ResumeLayout(false);
      this.panelInputFileOptions.PerformLayout();
      this.panelInvalidNumber.ResumeLayout(false);
      this.panelInvalidNumber.PerformLayout();
      this.panelInvalidDateTime.ResumeLayout(false);
      this.panelInvalidDateTime.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
    
    /// <summary>
    /// Only the value of the ref argument is kept in the field. Later changes made by this form go
    /// through _importProcessingOptions, not through the parameter.
    /// </summary>
    public ImportSettings(ref IxroDor.Importer.ImportProcessingOptions importProcessingOptions)
    {
      _importProcessingOptions = importProcessingOptions;
      InitializeComponent();
      // This must run after InitializeComponent, because it sets Checked on controls that
      // InitializeComponent creates. Its choices also replace the designer's default checks.
      InitializeOptions();
    }

    private void buttonCancel_Click(System.Object sender, System.EventArgs e)
    {
      // Closing here skips SetSelectedOptions, so _importProcessingOptions keeps the values it had
      // when the dialog opened or after the last Restore Defaults.
      Close();
    }

    private void buttonOk_Click(System.Object sender, System.EventArgs e)
    {
      // Without this guard, SetSelectedOptions would find no comment branch to take and would
      // silently leave CsvComment at its old value. The dialog stays open so the user can type a
      // character or pick another option.
      if (radioButtonCommentOther.Checked && string.IsNullOrEmpty(textBoxCommentCharacterOther.Text))
      {
        MessageBox.Show(this, "The Comment Character \"Other\" is selected but the character field is blank!\n\nPlease specify a character or select another Comment Character option.", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      else 
      {
        SetSelectedOptions();
        Close();
      }
    }

    /// <summary>
    /// Each group is read as a chain of if/else where the last branch takes whatever is left. For
    /// example, if neither Skip Record nor Cancel Processing is checked for too-long text, the
    /// result is TruncateField.
    /// </summary>
    private void SetSelectedOptions()
    {
      // When Max. Length exceeded
      if (this.radioButtonSkipRecordValueTooLong.Checked)
      {
        _importProcessingOptions.OnMaxLenExceeded = IxroDor.Importer.MaxLenExceededAction.SkipRecord;
      }
      else if (this.radioButtonCancelProcessingValueTooLong.Checked)
      {
        _importProcessingOptions.OnMaxLenExceeded = IxroDor.Importer.MaxLenExceededAction.CancelProcessing;
      }
      else
      {
        // This is reached when Truncate Text is checked, and also in any state where neither
        // earlier button in the group is checked.
        _importProcessingOptions.OnMaxLenExceeded = IxroDor.Importer.MaxLenExceededAction.TruncateField;
      }

      // When Invalid number found
      if (this.radioButtonSkipRecordInvalidNumber.Checked)
      {
        _importProcessingOptions.OnInvalidNumber = IxroDor.Importer.InvalidNumberAction.SkipRecord;
      }
      else if(this.radioButtonCancelProcessingInvalidNumber.Checked)
      {
        _importProcessingOptions.OnInvalidNumber = IxroDor.Importer.InvalidNumberAction.CancelProcessing;
      }
      else
      {
        _importProcessingOptions.OnInvalidNumber = IxroDor.Importer.InvalidNumberAction.SkipField;
      }


      // When Invalid date/time found
      if (this.radioButtonSkipRecordInvalidDateTime.Checked)
      {
        _importProcessingOptions.OnInvalidDateTime = IxroDor.Importer.InvalidDateTimeAction.SkipRecord;
      }
      else if (this.radioButtonInvalidDateTimeCancelProcessing.Checked)
      {
        _importProcessingOptions.OnInvalidDateTime = IxroDor.Importer.InvalidDateTimeAction.CancelProcessing;
      }
      else
      {
        _importProcessingOptions.OnInvalidDateTime = IxroDor.Importer.InvalidDateTimeAction.SkipField;
      }



      // When key word not found
      if (this.radioButtonSkipRecordKWNotFound.Checked)
      {
        _importProcessingOptions.OnKeyWordNotFound = IxroDor.Importer.KeyWordNotInDictAction.SkipRecord;
      }
      else if(this.radioButtonSkipKeyWordKWNotFound.Checked)
      {
        _importProcessingOptions.OnKeyWordNotFound = IxroDor.Importer.KeyWordNotInDictAction.SkipKeyWord;
      }
      else
      {
        // Cancel Processing is the fall-through choice for unknown key words, while Skip Record
        // and Skip Key Word are tested first.
        _importProcessingOptions.OnKeyWordNotFound = IxroDor.Importer.KeyWordNotInDictAction.CancelProcessing;
      }

      // Delimiter character
      if (this.radioButtonComma.Checked)
      {
        _importProcessingOptions.CsvDelimiter = ',';
      }
      else
      {
        // Only comma and tab can be chosen, so anything other than Comma maps to a tab.
        _importProcessingOptions.CsvDelimiter = '\t';
      }

      // Quote character
      if (this.radioButtonDoubleQuotes.Checked)
      {
        _importProcessingOptions.CsvQuote ='"';
      }
      else
      {
        _importProcessingOptions.CsvQuote = '\'';
      }

      // Write Skipped Row to file
      if (this.radioButtonWriteSkippedRow.Checked)
      {
        _importProcessingOptions.WriteSkippedRowsToFile = true;
      }
      else
      {
        _importProcessingOptions.WriteSkippedRowsToFile = false;
      }

      // Escape character
      if (radioButtonEscapeQuote.Checked)
      {
        // This depends on CsvQuote having already been set above. With Single Quotes and Chosen
        // Quote checked, CsvEscape becomes '\'', so a quote inside a quoted field is escaped by
        // doubling it.
        _importProcessingOptions.CsvEscape = _importProcessingOptions.CsvQuote;
      }
      else
      {
        _importProcessingOptions.CsvEscape = '\\';
      }

      // Comment character
      if (radioButtonCommentSemiColon.Checked)
      {
        _importProcessingOptions.CsvComment = ';';
      }
      else if (radioButtonCommentPound.Checked)
      {
        _importProcessingOptions.CsvComment = '#';
      }
      else if (textBoxCommentCharacterOther.Text.Length > 0)
      {
        // Only the first character of the box is used, so "%" gives '%'. This is reached only when
        // Other is checked and the box is not empty, which buttonOk_Click ensures.
        _importProcessingOptions.CsvComment = textBoxCommentCharacterOther.Text[0];
      }
    }

    /// <summary>
    /// Each value selects the radio button that matches it. If a value matches no case, that group
    /// keeps whatever was checked before the call. That is the designer default on first load, or
    /// the user's last choice when called from Restore Defaults.
    /// </summary>
    private void InitializeOptions()
    {
      // When Max. Length exceeded
      switch (_importProcessingOptions.OnMaxLenExceeded)
      {
        case IxroDor.Importer.MaxLenExceededAction.CancelProcessing:
          this.radioButtonCancelProcessingValueTooLong.Checked = true;
          break;

        case IxroDor.Importer.MaxLenExceededAction.SkipRecord:
          this.radioButtonSkipRecordValueTooLong.Checked = true;
          break;

        case IxroDor.Importer.MaxLenExceededAction.TruncateField:
          this.radioButtonTruncateTextValueTooLong.Checked = true;
          break;
      }

      // When Invalid number found
      switch (_importProcessingOptions.OnInvalidNumber)
      {
        case IxroDor.Importer.InvalidNumberAction.CancelProcessing:
          this.radioButtonCancelProcessingInvalidNumber.Checked = true;
          break;

        case IxroDor.Importer.InvalidNumberAction.SkipRecord:
          this.radioButtonSkipRecordInvalidNumber.Checked = true;
          break;

        case IxroDor.Importer.InvalidNumberAction.SkipField:
          this.radioButtonSkipFieldInvalidNumber.Checked = true;
          break;
      }

      switch (_importProcessingOptions.OnInvalidDateTime)
      {
        case IxroDor.Importer.InvalidDateTimeAction.CancelProcessing:
          this.radioButtonInvalidDateTimeCancelProcessing.Checked = true;
          break;

        case IxroDor.Importer.InvalidDateTimeAction.SkipRecord:
          this.radioButtonSkipRecordInvalidDateTime.Checked = true;
          break;

        case IxroDor.Importer.InvalidDateTimeAction.SkipField:
          this.radioButtonSkipFieldInvalidDateTime.Checked = true;
          break;
      }


      // When key word not found
      switch (_importProcessingOptions.OnKeyWordNotFound)
      {
        case IxroDor.Importer.KeyWordNotInDictAction.SkipRecord:
          this.radioButtonSkipRecordKWNotFound.Checked = true;
          break;

        case IxroDor.Importer.KeyWordNotInDictAction.SkipKeyWord:
          this.radioButtonSkipKeyWordKWNotFound.Checked = true;
          break;

        case IxroDor.Importer.KeyWordNotInDictAction.CancelProcessing:
          this.radioButtonCancelProcessingKWNotFound.Checked = true;
          break;
      }

      // Delimiter character
      switch (_importProcessingOptions.CsvDelimiter)
      {
        // Any delimiter other than tab or comma leaves the group as it is. SetSelectedOptions
        // would then save it as comma or tab when OK is pressed.
        case '\t':
          this.radioButtonTab.Checked = true;
          break;

        case ',':
          this.radioButtonComma.Checked = true;
          break;
      }

      // Quote character
      switch (_importProcessingOptions.CsvQuote)
      {
        case '"':
          this.radioButtonDoubleQuotes.Checked = true;
          break;

        case '\'':
          this.radioButtonSingleQuotes.Checked = true;
          break;
      }

      // Write Skipped Row to file
      if (_importProcessingOptions.WriteSkippedRowsToFile == false)
      {
        this.radioButtonDoNotWriteSkippedRow.Checked = true;
      }
      else if (_importProcessingOptions.WriteSkippedRowsToFile == true)
      {
        this.radioButtonWriteSkippedRow.Checked = true;
      }

      // Escape character
      switch (_importProcessingOptions.CsvEscape)
      {
        // Both quote characters map to the single Chosen Quote button. On save, CsvEscape is
        // rebuilt from the quote that is selected, not from this stored value.
        case '\'':
          this.radioButtonEscapeQuote.Checked = true;
          break;

        case '"':
          this.radioButtonEscapeQuote.Checked = true;
          break;

        case '\\':
          this.radioButtonEscapeSlash.Checked = true;
          break;
      }

      // The box starts disabled and is enabled again only in the Other branch below. Checking
      // radioButtonCommentOther also enables it through its CheckedChanged handler.
      textBoxCommentCharacterOther.Enabled = false;
      // Comment character
      if (_importProcessingOptions.CsvComment == ';')
      {
        this.radioButtonCommentSemiColon.Checked = true;
      }
      else if (_importProcessingOptions.CsvComment == '#')
      {
        this.radioButtonCommentPound.Checked = true;
      }
      else
      {
        this.radioButtonCommentOther.Checked = true;
        this.textBoxCommentCharacterOther.Enabled = true;
        // Any comment character other than ';' or '#' is shown as "Other", with that character
        // placed in the box.
        this.textBoxCommentCharacterOther.Text =_importProcessingOptions.CsvComment.ToString();
      }
    }

    private void textBoxCommentCharacterOther_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // KeyPress is raised before the typed character is inserted. Clearing the box first leaves
      // only the newly typed character. A key that inserts nothing, such as Backspace, leaves the
      // box empty.
      textBoxCommentCharacterOther.Text = string.Empty;
    }

    private void radioButtonCommentOther_CheckedChanged(object sender, EventArgs e)
    {
      // Keeps the text box usable only while Other is the selected comment option. The handler
      // also runs when another comment button is checked and Other becomes unchecked.
      if (radioButtonCommentOther.Checked)
      {
        textBoxCommentCharacterOther.Enabled = true;
      }
      else
      {
        textBoxCommentCharacterOther.Enabled = false;
      }
    }

    private void buttonRestoreDefaults_Click(object sender, EventArgs e)
    {
      IxroDor.Importer.ImportProcessingOptions defaultOptions = new IxroDor.Importer.ImportProcessingOptions();

      // Overwrites the values in the form's options field with those of the new default object.
      defaultOptions.CopyTo(ref _importProcessingOptions);

      // Refreshes the radio buttons and the comment box from the restored values. The message
      // below notes that the restore is not permanent until the user saves on the main window.
      InitializeOptions();

      MessageBox.Show(this, "The default import processing options have been restored.\n\nTo make these changes permanent you must save them on the main window.", "IxroDor File Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

  }
}
