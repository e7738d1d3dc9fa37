using System;
using System.Text;

namespace IxroDor.Importer {
	public class ImportMisc {
		public ImportMisc() {
		}
	}

	/// <summary>
	/// Columns that an import file may never map, because they are ids, related ids or internal.
	/// </summary>
	public static class UnallowedColumns {
		//
		//	Some standard Input columns are not allowed to be mapped in any Import file!
		//	They can never be used because they are ids, related ids or internal to ws.
		//
		static string[] unallowedColumns = new string[] {
			"ID",
			"APID",
			"REPID",
			"COMID",
			"PARID",
			"DIVID",
			"REGID",
			"WSROWID"
		};

		//
		//	Is the incoming column name an unallowed column
		//
		public static bool IsUnallowedColumn ( string columnName ) {
			foreach ( string unallowedTest in unallowedColumns ) {
				// Matching ignores case, so "comid" and "ComId" are both refused.
				if ( string.Compare ( unallowedTest, columnName, StringComparison.OrdinalIgnoreCase ) == 0 ) {
					return true;
				}
			}

			return false;
		}
	}

	public static class SpecialHandlingColumns {
		//
		//	Some standard Input columns need special handling when they are imported.
		//
		static string[] specialHandlingColumns = new string[] {
			"NOTES",
		};

		//
		//	Is the incoming column name a special handling column
		//
		public static bool IsSpecialHandlingColumn ( string columnName ) {
			// Matching ignores case, so "Notes" counts as the NOTES column.
			foreach ( string specialTest in specialHandlingColumns ) {
				if ( string.Compare ( specialTest, columnName, StringComparison.OrdinalIgnoreCase ) == 0 ) {
					return true;
				}
			}

			return false;
		}
	}

	public static class BroadLookColumns {
		//
		//	These are a set of columns that we can map if not mapped by a customer so that they can be
		//	used by broadlook as stopgaps to help them match and link data back to us.
		//
		static string[] broadLookColumns = new string[] {
			BLTempIDContactLabel,
			BLTempIDCompanyLabel
		};

		public const string BLTempIDContactLabel = "BLTempIDContact";
		public const string BLTempIDCompanyLabel = "BLTempIDCompany";

		//
		//	Is the incoming column name a BroadLook Column 
		//
		public static bool IsBroadLookColumn ( string columnName ) {
			foreach ( string broadLook in broadLookColumns ) {
				if ( string.Compare ( broadLook, columnName, StringComparison.OrdinalIgnoreCase ) == 0 ) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Totals for one import run, built into a text report by ToString for display or logging.
	/// </summary>
	public class InputTotalResults {
		#region Public  Methods
		//
		//	ToString -- create a string that can be displayed or logged about the Total Records results.
		//
		public override string ToString () {
			StringBuilder sbStats = new StringBuilder ( 2048 );

			sbStats.AppendFormat ( "Total Records Read from Input: {0}\r\n", _recordsRead );

			// RowResults is appended as its own text, so it must be non-null; the default
			// constructor creates one, but the setter and the other constructor accept null, and
			// then this line throws.
			sbStats.AppendFormat ( "{0}", RowResults.ToString ( ) );

			//
			//	Show the Generated IDs if they were used ...
			//
			if ( _firstIDAssignedToPerson > 0 ) {
				sbStats.AppendFormat ( "First/Last IDs Assigned to Persons: {0}/{1}\r\n",
										_firstIDAssignedToPerson, _lastIDAssignedToPerson );
			}

			// Same rule as for persons: a first company ID of 0 or less leaves the company line
			// out.
			if ( _firstIDAssignedToCompany > 0 ) {
				sbStats.AppendFormat ( "First/Last IDs Assigned to Companies: {0}/{1}\r\n",
										_firstIDAssignedToCompany, _lastIDAssignedToCompany );
			}

			sbStats.AppendFormat ( "Records Written to Skipped File: {0}\r\n", _recordsWrittenToSkippedFile );

			//	and
			//	Which Skipped File for Input Processing has been used (or not)
			//	
			if ( !string.IsNullOrEmpty ( _skippedFilePathName ) ) {
				sbStats.AppendFormat ( "Skipped File Used: {0}\r\n", _skippedFilePathName );
			}

			//
			//	Show the Last Error Messge
			//
			if ( !string.IsNullOrEmpty ( _lastErrorMessage ) )
				sbStats.AppendFormat ( "\r\nLast Error Message: {0}\r\n", _lastErrorMessage );


			return sbStats.ToString ( );
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Starts all counters at zero and creates empty row results so ToString works before any
		/// rows are processed.
		/// </summary>
		public InputTotalResults ( ) {
			_rowResults = new InputRowResults ( );
		}

		//
		//	Convenience Constructor used in the Input code when the final results are ready to update
		//	the totals and return to the Input/Export code.
		//
		public InputTotalResults ( InputRowResults rowResults,
									int totalRecordsRead,
									int firstPerID, int lastPerID,
									int firstComID, int lastComID,
									string skippedFile ) {
			// The row results object passed in is stored, not copied, so later changes the caller
			// makes to it show here.
			_rowResults = rowResults;
			_recordsRead = totalRecordsRead;

			_firstIDAssignedToPerson = firstPerID;
			_lastIDAssignedToPerson = lastPerID;

			_firstIDAssignedToCompany = firstComID;
			_lastIDAssignedToCompany = lastComID;

			_skippedFilePathName = skippedFile;
		}

		#endregion

		#region Properties

		//
		//	RecordsRead
		//
		public int RecordsRead {
			get { return _recordsRead; }
			set { _recordsRead = value; }
		}

		//
		//	FirstIDAssigned
		//
		public int FirstIDAssignedToPerson {
			get { return _firstIDAssignedToPerson; }
			set { _firstIDAssignedToPerson = value; }
		}

		//
		//	FirstIDAssignedToCompany
		//
		public int FirstIDAssignedToCompany {
			get { return _firstIDAssignedToCompany; }
			set { _firstIDAssignedToCompany = value; }
		}

		//
		//	LastIDAssignedToPerson
		//
		public int LastIDAssignedToPerson {
			get { return _lastIDAssignedToPerson; }
			set { _lastIDAssignedToPerson = value; }
		}

		//
		//	LastIDAssignedToCompany
		//
		public int LastIDAssignedToCompany {
			get { return _lastIDAssignedToCompany; }
			set { _lastIDAssignedToCompany = value; }
		}

		//
		//	RecordsWrittenToSkippedFile
		//
		public int RecordsWrittenToSkippedFile {
			get { return _recordsWrittenToSkippedFile; }
			set { _recordsWrittenToSkippedFile = value; }
		}

		//
		//	LastErrorMessage
		//
		public string LastErrorMessage {
			get { return _lastErrorMessage; }
			set { _lastErrorMessage = value; }
		}

		//
		//	SqlConnectionUsedForImport
		//
		public string SqlConnectionUsedForImport {
			get { return _sqlConnectionUsedForImport; }
			set { _sqlConnectionUsedForImport = value; }
		}

		//
		//	SkippedFilePathName
		//
		public string SkippedFilePathName {
			get { return _skippedFilePathName; }
			set { _skippedFilePathName = value; }
		}


		//
		//	RowResults
		//
		public InputRowResults RowResults {
			get { return _rowResults; }
			set { _rowResults = value; }
		}


		#endregion

		#region Data Members
		private int _recordsRead;

		//	Memory of last used ID in any Input Used for Add New Records
		//  Assigned Ids to new Persons/Employees used by the system
		private int _firstIDAssignedToPerson;
		private int _firstIDAssignedToCompany;

		/// <summary>
		/// Together with the first ID this gives the range of IDs handed out, for example 1001/1250
		/// for 250 new persons.
		/// </summary>
		private int _lastIDAssignedToPerson;	// used with StartID incrementing
		private int _lastIDAssignedToCompany;	// used with StartID incrementing

		//	If a Skipped Input file is used to write skipped records into, the number
		//	skipped and written is used for logging purposes.
		//
		private int _recordsWrittenToSkippedFile;

		//	Sometimes a fatal/error condition occurs that might have caused the importer to bail.
		//	If it does, we'll retain the LastMessage for logging purposes.
		//
		private string _lastErrorMessage;

		//
		//	Remember the SQLConnection used for Input (in case it is changed).
		//
		private string _sqlConnectionUsedForImport;

		//
		//	Skip Input File
		//
		private string _skippedFilePathName;

		//
		//	Keep the Results from the Input phase (could be counters, but
		//	a wrapped class can be easier to maintain in future in case
		//	needs change).
		//
		private InputRowResults _rowResults;

		#endregion
	}
}
