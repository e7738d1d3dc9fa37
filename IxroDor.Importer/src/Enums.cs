/*
 * Lists how an import reacts to invalid dates, invalid numbers, unknown keywords and values that
 * are too long, where 0 skips the record and 2 cancels processing. ProgressChangedType holds
 * integer codes for progress notifications.
 */
namespace IxroDor.Importer
{
    public enum InvalidDateTimeAction : int { SkipRecord = 0, SkipField = 1, CancelProcessing = 2 };
    public enum InvalidNumberAction : int { SkipRecord = 0, SkipField = 1, CancelProcessing = 2 };
    public enum KeyWordNotInDictAction : int { SkipRecord = 0, SkipKeyWord = 1, CancelProcessing = 2 };
    public enum MaxLenExceededAction : int { SkipRecord = 0, TruncateField = 1, CancelProcessing = 2 };
    public static class ProgressChangedType
    {
        public const int DisplayDuplicate = 0;
        public const int ClearDuplicateDisplay = 1;
        public const int RecordCount = 2;
    }
}
