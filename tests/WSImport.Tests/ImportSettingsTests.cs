/*
 * Checks that the ImportSettings dialog copies its radio button and text box choices into the
 * ImportProcessingOptions it was given when OK is clicked. It also checks that OK is refused while
 * the Other comment character is blank, and that Restore Defaults puts both the controls and the
 * options back to their defaults.
 */
using System.Windows.Forms;
using IxroDor.Importer;
using Xunit;

namespace WSImport.Tests
{
    public class ImportSettingsTests
    {
        [Fact]
        public void OkStoresTheChoicesMade()
        {
            ImportProcessingOptions options = new ImportProcessingOptions();
            Ui.Run(text => DialogResult.OK, () =>
            {
                ImportSettings dialog = new ImportSettings(ref options);
                foreach (string choice in new[] { "radioButtonCancelProcessingValueTooLong", "radioButtonSkipRecordInvalidNumber",
                    "radioButtonInvalidDateTimeCancelProcessing", "radioButtonSkipKeyWordKWNotFound", "radioButtonTab",
                    "radioButtonSingleQuotes", "radioButtonDoNotWriteSkippedRow", "radioButtonEscapeQuote", "radioButtonCommentPound" })
                    Ui.Get<RadioButton>(dialog, choice).Checked = true;
                Ui.Click(dialog, "buttonOk_Click");
            });

            Assert.Equal(MaxLenExceededAction.CancelProcessing, options.OnMaxLenExceeded);
            Assert.Equal(InvalidNumberAction.SkipRecord, options.OnInvalidNumber);
            Assert.Equal(InvalidDateTimeAction.CancelProcessing, options.OnInvalidDateTime);
            Assert.Equal(KeyWordNotInDictAction.SkipKeyWord, options.OnKeyWordNotFound);
            Assert.Equal('\t', options.CsvDelimiter);
            Assert.Equal('\'', options.CsvQuote);
            // radioButtonEscapeQuote makes the escape character the same as the quote, here the
            // single quote chosen above.
            Assert.Equal('\'', options.CsvEscape);
            Assert.False(options.WriteSkippedRowsToFile);
            Assert.Equal('#', options.CsvComment);
            Assert.Empty(Ui.Shown);
        }

        [Fact]
        public void OkWithBlankOtherCommentIsRefusedAndRestoreDefaultsResets()
        {
            ImportProcessingOptions options = new ImportProcessingOptions { CsvComment = '!', CsvDelimiter = '\t', OnMaxLenExceeded = MaxLenExceededAction.TruncateField };
            ImportSettings dialog = null;
            Ui.Run(text => DialogResult.OK, () =>
            {
                dialog = new ImportSettings(ref options);
                // A comment character with no radio button of its own opens the dialog on Other,
                // with that character in its text box.
                Assert.True(Ui.Get<RadioButton>(dialog, "radioButtonCommentOther").Checked);
                Assert.Equal("!", Ui.Get<TextBox>(dialog, "textBoxCommentCharacterOther").Text);
                Ui.Get<TextBox>(dialog, "textBoxCommentCharacterOther").Text = string.Empty;
                Ui.Get<RadioButton>(dialog, "radioButtonComma").Checked = true;
                Ui.Click(dialog, "buttonOk_Click");
                // OK was refused for the blank Other character, so the comma choice never reached
                // the options.
                Assert.Equal('\t', options.CsvDelimiter);

                Ui.Click(dialog, "buttonRestoreDefaults_Click");
                Assert.True(Ui.Get<RadioButton>(dialog, "radioButtonCommentSemiColon").Checked);
                Assert.True(Ui.Get<RadioButton>(dialog, "radioButtonComma").Checked);
            });

            Assert.StartsWith("The Comment Character \"Other\" is selected", Ui.Shown[0]);
            Assert.StartsWith("The default import processing options have been restored.", Ui.Shown[1]);
            // Restore Defaults changed the options without a further OK: ';' as comment, ',' as
            // delimiter and SkipRecord for values that are too long.
            Assert.Equal(';', options.CsvComment);
            Assert.Equal(',', options.CsvDelimiter);
            Assert.Equal(MaxLenExceededAction.SkipRecord, options.OnMaxLenExceeded);
        }
    }
}
