using System;

namespace IxroDor.Importer
{
	public class DBColumn
	{
		#region Data Members
		private string _name;
		private string _table;
		private string _dataType;
		private bool _isNullable;
		private int _charMaxLen;
		/// <summary>
		/// -1 means the column has no matching field in the input file; zero is a valid first field
		/// position.
		/// </summary>
		private int _inputFileFieldPosition = -1;
		private string _label;
		private bool _usedInCurrentSqlStmt;
		#endregion

		#region Public Methods
		//
		//	Constructor to create database column
		//
		public DBColumn(string name, string table, string datatype, string nullable,
							string charmaxlen, string label)
		{
			_name = name;
			_table = table;
			_dataType = datatype;
			_label = label;
			// Only "YES" in any letter case makes the column nullable; anything else, including
			// "NO", leaves it not nullable.
			if (nullable.ToUpper() == "YES")
			{
				_isNullable = true;
			}

			// TryParse as double accepts values such as "1.5" or "1e3" that Convert.ToInt32 then
			// rejects with a FormatException. A non-numeric length such as an empty string leaves
			// CharMaxLen at 0.
			double parsedLength = 0.0;
			if (double.TryParse(charmaxlen, out parsedLength))
			{
				_charMaxLen = Convert.ToInt32(charmaxlen);
			}
		}

		//
		//	ToString
		//
		public override string ToString()
		{
			// For example "Email, varchar, True, 50" for a nullable varchar column of length 50.
			string colInfo = string.Format("{0}, {1}, {2}, {3}",
												Name,
												this.DataType,
												this.IsNullable.ToString(),
												this.CharMaxLen);

			return colInfo;
		}

		#endregion

		#region Properties
		//
		//	Name
		//
		public string Name
		{
			get { return _name; }
		}

		//
		//	Table
		//
		public string Table
		{
			get { return _table; }
			set { _table = value; }
		}

		//
		//	Datatype
		//
		public string DataType
		{
			get { return _dataType; }
		}

		//
		//	IsNullable
		//
		public bool IsNullable
		{
			get { return _isNullable; }
		}

		//
		//	CharMaxLen
		//
		public int CharMaxLen
		{
			get { return _charMaxLen; }
		}

		//
		//	Label
		//
		public string Label
		{
			get { return _label; }
			set { _label = value; }
		}

		//
		//	Memory of Input file field position, only used if DBColumn is 
		//	used as a header column in the Input file for supporting ImportMap.
		//
		public int InputFileFieldPosition
		{
			get { return _inputFileFieldPosition; }
			set { _inputFileFieldPosition = value; }
		}

		//
		//	Used in Current SQL Stmt
		//
		public bool UsedInCurrentSqlStmt
		{
			get { return _usedInCurrentSqlStmt; }
			set { _usedInCurrentSqlStmt = value; }
		}
		#endregion
	}
}
