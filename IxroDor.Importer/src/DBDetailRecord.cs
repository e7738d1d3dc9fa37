/*
 * Holds a label, a table name and an input file field position, all set once by the constructor
 * and read-only afterwards.
 */
namespace IxroDor.Importer
{
    public class DBDetailRecord
    {
        public DBDetailRecord(string label, string Table, int inputPosition)
        {
            _label = label;
            _table = Table;
            _inputFileFieldPosition = inputPosition;
        }

            private string _label;
        private string _table;
		/// <summary>
		/// The -1 initializer marks an unset position, but the constructor always overwrites it
		/// with the value passed in.
		/// </summary>
		private int _inputFileFieldPosition = -1; //Indicates not set

        public string Label { get => _label; }
        public string Table { get => _table; }
        public int InputFileFieldPosition { get => _inputFileFieldPosition; }
    }
}
