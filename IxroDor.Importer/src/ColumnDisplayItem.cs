/*
 * Holds a column name with its database table name and the value from the first row. All three are
 * set once through the constructor and are read-only afterwards.
 */
using System;

namespace IxroDor.Importer {
	public class ColumnDisplayItem {
		private string _columnName = String.Empty;
		private string _dbTableName = String.Empty;
		private string _valueFirstRow = String.Empty;

		public ColumnDisplayItem(string ColumnName, string DBTableName, string ValueFirstRow) {
			_columnName = ColumnName;
			_dbTableName = DBTableName;
			_valueFirstRow = ValueFirstRow;
		}

		public string ColumnName {
			get { return _columnName; }
		}

		public string DBTableName {
			get { return _dbTableName; }
		}

		/// <summary>
		/// Returns the stored first-row value.
		/// </summary>
		public string ColumnValueFirstRow {
			get { return _valueFirstRow; }
		}
	}
}
