/*
 * Supplies string clean-up helpers, an INI file accessor, and many classes of shared integer and
 * string constants used as codes, labels and table indexes. The string helpers mostly come in
 * pairs: the string overload copies its input into a StringBuilder, calls the StringBuilder
 * overload to do the work, then writes the result back through the ref parameter. The constant
 * classes hold no state. Several of them pair each code with a display label and offer a static
 * method that maps one to the other, returning an empty string for codes they do not know. IniFile
 * keeps only a file path and passes it to WSProcWrapper on every read and write.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WSCommon
{
	/// <summary>
	/// Static string helpers that edit text in place through ref parameters; the private
	/// constructor means no instance is ever created.
	/// </summary>
	public sealed class WSString
	{
		private WSString()
		{
		}
		/// <summary>
		/// Turns every whitespace character, each character from U+0001 to U+0020, and U+007F into
		/// a plain space, collapses runs to one space, trims both ends, and returns the final
		/// length. Tabs and line breaks therefore do not survive. A null InOut makes Regex.Replace
		/// throw ArgumentNullException.
		/// </summary>
		public static int TrimAndCompress( ref string InOut )
		{
			// TrimAndCompress() trims any find control characters or white space characters and compresses multiple white space characters into a single white space character 
			string strRegExPattern = null ;
			// strRegExPattern is set to null just above, so this branch runs and the pattern is
			// rebuilt on every call.
			if( string.IsNullOrEmpty( strRegExPattern ) )
			{
				System.Text.StringBuilder sbRegExPattern = new System.Text.StringBuilder();
				// \s{2,} comes first in the alternation, so a whole run of whitespace is consumed
				// as one match and replaced by a single space.
				sbRegExPattern.Append( @"(?:\s{2,}|\s" );
				for(int i = 1; i < 33; i++ )
				{
					sbRegExPattern.Append( @"|\x" );
					// ToString("X") gives uppercase hex without padding, and .NET's \x escape
					// needs exactly two hex digits. For example, i = 10 gives "A", padded to "0A"
					// to form \x0A, and i = 32 gives "20".
					sbRegExPattern.Append( i.ToString("X").PadLeft( 2, '0' ) );
				}
				// Closes the group with DEL, so the finished pattern has 35 alternatives: the two
				// whitespace forms, 32 control and space codes, and \x7F.
				sbRegExPattern.Append( @"|\x7F)" );
				strRegExPattern = sbRegExPattern.ToString();
			}

			// This call first removes control characters + 1 and replaces them with spaces
			InOut = System.Text.RegularExpressions.Regex.Replace( System.Text.RegularExpressions.Regex.Replace( InOut, strRegExPattern, " " ), @"(?:\s{2,}|\s)"," ");

			// This call removes the leading and trailing spaces to finish it off
			InOut = InOut.Trim();

			// Trace of "a\x01 b": the first pass turns \x01 into a space and the real space into a
			// space, giving "a  b", and the second pass collapses that to "a b". Likewise "
			// hi\t\tthere " ends as "hi there" and returns 8.
			return InOut.Length;
		}
		public static int StripLeadingWhiteSpace( ref string InOut )
		{
			// StripLeadingWhiteSpace() strips whitespace from the left of the string and returns the new length
			try
			{
				// Constructing a StringBuilder from a null string yields an empty builder, so a
				// null InOut ends as "" with 0 returned instead of throwing.
				System.Text.StringBuilder sbInOut = new System.Text.StringBuilder( InOut );
				StripLeadingWhiteSpace( ref sbInOut );
				InOut = sbInOut.ToString();
				return InOut.Length;
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}	
		}
        public static int StripLeadingWhiteSpace(ref System.Text.StringBuilder InOut)
		{
			// StripLeadingWhiteSpace() strips whitespace from the left of the string and returns the new length
			try
			{
				// A null or empty builder is left as it is; a null stays null, and 0 is returned.
				if ((InOut == null) || (InOut.Length == 0))
					return 0;
				// Char.IsControl also catches control characters that IsWhiteSpace does not, such
				// as U+0001. Characters are removed one at a time from index 0 until a visible one
				// appears, so "\t\x01 abc" becomes "abc" and returns 3. Input made only of such
				// characters ends empty and returns 0.
				while(InOut.Length > 0 && (Char.IsControl( InOut[0] ) || Char.IsWhiteSpace( InOut[0] )))
					InOut.Remove( 0, 1);
				return InOut.Length;
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}	
		}
		/// <summary>
		/// Doubles every apostrophe through the StringBuilder overload. "O'Brien" becomes
		/// "O''Brien" and returns 8; a null InOut becomes "" and returns 0.
		/// </summary>
		public static int DoubleUpAllSingleQuotes( ref string InOut )
		{
			// DoubleUpAllSingleQuotes() replaces each single quote with two single quotes
			try
			{
				System.Text.StringBuilder sbInOut = new System.Text.StringBuilder( InOut );
				DoubleUpAllSingleQuotes( ref sbInOut );
				InOut = sbInOut.ToString();
				return InOut.Length;
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}	
		}
		public static int DoubleUpAllSingleQuotes(ref System.Text.StringBuilder InOut)
		{
			// DoubleUpAllSingleQuotes() replaces each single quote with two single quotes
			try
			{
				if ((InOut == null) || (InOut.Length == 0))
					return 0;
				// The replacement happens inside the caller's builder, and each quote adds one
				// character to the length. It is not idempotent: text that already holds "''"
				// comes out with "''''".
				InOut.Replace("'", "''");
				return InOut.Length;
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}	
		}
		/// <summary>
		/// A null builder makes In.ToString() throw NullReferenceException, which is rethrown.
		/// </summary>
		public static bool IsStringNumeric( System.Text.StringBuilder In )
		{
			// IsStringNumeric() returns true if the string is all number characters
			try
			{
				return IsStringNumeric(In.ToString());
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}
		}
		/// <summary>
		/// Char.IsNumber accepts any Unicode numeric character, not only 0-9, so '²' and '½' pass.
		/// Signs, decimal points and spaces fail, so "-1" and "1.5" return false, as do null and
		/// "".
		/// </summary>
		public static bool IsStringNumeric(string In)
		{
			// IsStringNumeric() returns true if the string is all number characters
			try
			{
				if( (In == null) || (In.Length == 0) )
					return false;
				for( int i = 0; i < In.Length; i++ ) {
					if( !Char.IsNumber( In, i ) )
						return false;
				}
				return true;
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}
	    }
		/// <summary>
		/// The builder is sized to the exact combined length, so the capacity check in the
		/// StringBuilder overload always passes for this path. For example, ("a~b", "~", "c") gives
		/// "a~b~c", and a null target with source "x" gives "x", because appending null adds
		/// nothing.
		/// </summary>
		public static void AppendDelimitedString(ref string target, string delim, string source)
		{
			// AppendDelimitedString() is used to build strings where each element is seperated by some delimiter
			try
			{
				// Wrap this for the passed string target, sized so the append always fits
				int nCapacity = (target == null ? 0 : target.Length) + (delim == null ? 0 : delim.Length) + (source == null ? 0 : source.Length);
				System.Text.StringBuilder sbTarget = new System.Text.StringBuilder( nCapacity );
				sbTarget.Append( target );
				AppendDelimitedString( ref sbTarget, delim, source );
				target = sbTarget.ToString();
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}		
		}
		/// <summary>
		/// Appends delim and then source, but only if the result fits in the builder's current
		/// capacity. Otherwise nothing is appended and no error is raised: a builder with capacity
		/// 16 and length 14 silently ignores a "~" plus "abc", because 18 exceeds 16. The delimiter
		/// is skipped while target is empty, so the first element gets no leading delimiter. A null
		/// target returns at once.
		/// </summary>
		public static void AppendDelimitedString(ref System.Text.StringBuilder target, string delim, string source )
		{
			// AppendDelimitedString() is used to build strings where each element is seperated by some delimiter
			// NOTE - This will not overflow the target StringBuilder, instead nothing will be appended
			try
			{
				// Replace Nothing with empty strings and validate in the process
				if( target == null )
					return;
				if( source == null )
					source = string.Empty;
				if( delim == null )
					delim = string.Empty;

				// Validate it won't overflow
				if( target.Capacity < (target.Length + delim.Length + source.Length) )
					return;

				// Passes, it can't overflow so go ahead and append
				if( (target.Length > 0) && (delim != string.Empty) )
					target.Append( delim );
				// An empty source appends nothing here, but the delimiter has already been added
				// when target was non-empty, so ("a", "~", "") gives "a~".
				if( source != string.Empty )
					target.Append( source );
			}
			catch( Exception e )
			{
				// Rethrow the error
				throw e;
			}		
		}
		/// <summary>
		/// Rewrites the array in place, so the caller sees the changes directly. A null array
		/// throws on cArray.Length.
		/// </summary>
		public static void ZapControlAndExtendedASCII(ref char[] cArray)
		{
			for (int i = 0; i < cArray.Length; i++)
			{
				// Tab (9), line feed (10) and carriage return (13) are the only characters below
				// 32 that are kept; every other one becomes a space.
				if (cArray[i] < 32)
				{
					// control char, except tab, carriage return, line feed
					if (cArray[i] != 9 && cArray[i] != 13 && cArray[i] != 10)
					{
						cArray[i] = ' ';	// change to space
					}
				}
				else
					if (cArray[i] >= 127)
					{
						// extended ascii
						// for now I think it's best to convert:
						// 
						//Shift +00ab, +00bb (Angled Double Quote Marks)  ??
						//Shift +2018, +2019 (Single Quote Marks)  should be quote char
						//Shift +201c, +201d (Double Quote Marks) also should be quote char
						//to their ASCII equiv
						//for all other cases 0x7F-0xFF should be converted to a whitespace
						//either a char(32) or a tabchar(9)

						if (cArray[i] == 145 || cArray[i] == 146 || cArray[i] == '\u2018' || cArray[i] == '\u2019')
						{
							// Both the single-byte codes 145/146 and the Unicode curly single
							// quotes become an ASCII apostrophe.
							cArray[i] = '\'';
						}
						else if (cArray[i] == 147 || cArray[i] == 148 || cArray[i] == '\u201C' || cArray[i] == '\u201D')
						{
							// Both the single-byte codes 147/148 and the Unicode curly double
							// quotes become an ASCII double quote.
							cArray[i] = '"';
						}
						else
						{
							// Every other character from 127 upward becomes a space, including DEL
							// and all non-ASCII letters such as 'é', so this is lossy for
							// non-English text.
							cArray[i] = ' ';	// change all other ex-ascii to space
						}
					}
			}

		}
	}

	/// <summary>
	/// Reads and writes keyed values in one INI file by handing the stored path to WSProcWrapper on
	/// each call.
	/// </summary>
	public class IniFile
	{
		/// <summary>
		/// Public and writable, so the path can change between calls; each call uses whatever value
		/// it holds at that moment.
		/// </summary>
		public string path; 
		public IniFile( string INIPath )
		{
			path = INIPath; 

		} // IniFile() 
      
		//Write Data to the INI File
		public void IniWriteValue( string Section ,string Key ,string Value )
		{
            // Section, key and value go straight to WSProcWrapper with this.path; no checking is
            // done here.
            WSProcWrapper.WritePrivateProfileString(Section, Key, Value, this.path);
		} // IniWriteValue()

		//Read Data Value From the Ini File
		public string IniReadValue( string Section, string Key )
		{
			// The size 255 passed in the next call matches this buffer's capacity, and an empty
			// string is given as the default value.
			System.Text.StringBuilder temp = new System.Text.StringBuilder( 255 );
            WSProcWrapper.GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
			return temp.ToString();
		} // IniReadValue()
	} // public class IniFile

    /// <summary>
    /// Integer codes for keyword usage modes, from 0 (None) to 3 (Hits).
    /// </summary>
    public sealed class KWUsageModes
	{
		public KWUsageModes()
		{
		}

        public const int None = 0;
        public const int Skill = 1;
        public const int Years = 2;
        public const int Hits = 3;
	}

    /// <summary>
    /// Application-wide string names, delimiters, log file names and a length limit, all
    /// compile-time constants.
    /// </summary>
    public sealed class WSMiscConst
	{
		public WSMiscConst()
		{
		}

		public const string AppName = "IxroDor";

		public const string RSIName = "Sample Vendor Inc";

		public const string DELIM = "~"; // used for main delimiter
        public const string DELIM1 = "^"; // use only between engine and work queue where the above DELIM is needed for the criteria portion

		public const string WSExportServiceName = "IxroDor Export Service";

        public const string LabelNotFound = "Not Found";
        public const string LabelNotAllowed = "Not Allowed";

		public const string LabelWSFileImport = "IxroDor File Import";

		public const string WSImportSubDirectory = "WSImport";
		public const string WSImportLogFileName = "WSImport_Processing";
		public const string WSImporterProcessingLogFileName = "WSImport.Importer.Processing";
		public const string WSImporterErrorLogFileName = "WSImport.Importer.Error";
		public const string WSSearchErrorLogFileName = "WSSearch.Error";

		/// <summary>
		/// Maximum subject length as a character count; nothing in this file enforces it.
		/// </summary>
		public const int SubjectMaxLength = 245;

	}

	/// <summary>
	/// Five-character entity type codes wrapped in '$', their display labels, and static methods to
	/// translate and classify them. All comparisons are exact and case-sensitive.
	/// </summary>
	public sealed class WSEntityTypes
	{
		public WSEntityTypes()
		{
		}
		public const string Persons = "$PER$";
		public const string Contacts = "$CNT$";
		public const string PermApps = "$PRM$";
		public const string Employees = "$EMP$";
		public const string Contractors = "$CTR$";
		public const string Temps = "$TMP$";
		public const string Company = "$COM$";
		public const string Orders = "$ORD$";
		public const string Search = "$QRY$";
		public const string ComParent = "$PAR$";
		public const string ComDiv = "$DIV$";
		public const string ComRegion = "$REG$";
		public const string ComLevel = "$CLV$";
		public const string EntityLevel = "$LAB$";
		/// <summary>
		/// Has the same value as EntityLevel, so "$LAB$" translates to "Entity Level" and is
		/// accepted through the EntityLevel case in the switches below.
		/// </summary>
		public const string EntityLabel = "$LAB$";
		public const string Activity = "$ACT$";

		public const string PersonsLabel = "Persons";
		public const string ContactsLabel = "Contacts";
		public const string PermAppsLabel = "Perm Apps";
		public const string EmployeesLabel = "Employees";
		public const string ContractorsLabel = "Contractors";
		public const string TempsLabel = "Temps";
		public const string CompanyLabel = "Company";
		public const string ComParentLabel = "Com Parent";
		public const string ComDivLabel = "Com Division";
		public const string ComRegionLabel = "Com Region";
		public const string ComLevelLabel = "Com Level";
		public const string OrdersLabel = "Orders";
		public const string SearchLabel = "Search";
		public const string EntityLevelLabel = "Entity Level";
		public const string ActivityLabel = "Activity";

		/// <summary>
		/// Maps a type code to its display label. Null, empty or unknown codes give an empty
		/// string; "$per$", for example, does not match "$PER$".
		/// </summary>
		public static string EntityTypeToLabel( string TypeCodeToTranslate )
		{
			if( TypeCodeToTranslate == null || TypeCodeToTranslate == string.Empty ) 
				return string.Empty;

			string strReturnValue;

			switch( TypeCodeToTranslate )
			{
				case Persons:
					strReturnValue = PersonsLabel;
					break;
				case Contacts:
					strReturnValue = ContactsLabel;
					break;
				case PermApps:
					strReturnValue = PermAppsLabel;
					break;
				case Employees:
					strReturnValue = EmployeesLabel;
					break;
				case Contractors:
					strReturnValue = ContractorsLabel;
					break;
				case Temps:
					strReturnValue = TempsLabel;
					break;
				case Company:
					strReturnValue = CompanyLabel;
					break;
				case ComParent:
					strReturnValue = ComParentLabel;
					break;
				case ComDiv:
					strReturnValue = ComDivLabel;
					break;
				case ComRegion:
					strReturnValue = ComRegionLabel;
					break;
				case ComLevel:
					strReturnValue = ComLevelLabel;
					break;
				case Orders:
					strReturnValue = OrdersLabel;
					break;
				case Search:
					strReturnValue = SearchLabel;
					break;
				// This case also handles EntityLabel, since the two constants are equal; a second
				// case with the same value would not compile.
				case EntityLevel:
					strReturnValue = EntityLevelLabel;
					break;
				case Activity:
					strReturnValue = ActivityLabel;
					break;
				default:
					strReturnValue = string.Empty; // interpreting a bad type mapping is bad
					break;
			}
			return strReturnValue;
		}
		/// <summary>
		/// True only for the six person-like codes: Persons, Contacts, PermApps, Employees,
		/// Contractors and Temps.
		/// </summary>
		public static bool IsPersonsEntityType( string EntityTypeToTest )
		{
			if( EntityTypeToTest == null || EntityTypeToTest == string.Empty )
				return false;
			switch( EntityTypeToTest )
			{
				case Persons:
					return true;
				case Contacts:
					return true;
				case PermApps:
					return true;
				case Employees:
					return true;
				case Contractors:
					return true;
				case Temps:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// True only for the five company codes: Company, ComParent, ComDiv, ComRegion and
		/// ComLevel.
		/// </summary>
		public static bool IsCompanyEntityType( string EntityTypeToTest )
		{
			if( EntityTypeToTest == null || EntityTypeToTest == string.Empty )
				return false;
			switch( EntityTypeToTest )
			{
				case Company:
					return true;
				case ComParent:
					return true;
				case ComDiv:
					return true;
				case ComRegion:
					return true;
				case ComLevel:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Accepts exactly the union of the person codes, the company codes and the four below,
		/// which covers every code constant this class defines.
		/// </summary>
		public static bool IsValidEntityType( string EntityTypeToTest )
		{
			// Validate there is an actual value other than nulls in the off change that one is passed at some point
			if( EntityTypeToTest == null || EntityTypeToTest == string.Empty )
				return false;

			// Validate it is a Persons;
			if( IsPersonsEntityType( EntityTypeToTest ) )
				return true;

			// Validate it is a Company;
			if( IsCompanyEntityType( EntityTypeToTest ) )
				return true;

			// Otherwise it may be an Order, a Search, an Entity Level or an Activity
			switch( EntityTypeToTest )
			{
				case Orders:
					return true;
				case Search:
					return true;
				case EntityLevel:
					return true;
				case Activity:
					return true;
				default:
					return false;
			}
		}
	}

	/// <summary>
	/// Person category numbers 0 to 6 with display labels, plus two converters between them.
	/// </summary>
	public sealed class WSCategories
	{
		public const int AllPersons = 0;
		public const int Contact = 1;
		public const int PermApp = 2;
		public const int Contractor = 3;
		public const int Temp = 4;
		public const int Employee = 5;
		public const int Other = 6;

		public const string AllPersonsLabel = "All Persons";
		public const string ContactLabel = "Contact";
		public const string PermAppLabel = "Perm Applicant";
		public const string ContractorLabel = "Contractor";
		public const string TempLabel = "Temporary";
		public const string EmployeeLabel = "Employee";
		public const string OtherLabel = "Other";
	
		/// <summary>
		/// Matches the label exactly. Any label not listed, including AllPersonsLabel, null and
		/// differently cased text, falls through to AllPersons (0).
		/// </summary>
		public static int ToConstant(string label)
		{
			if (label == ContactLabel)
				return Contact;
			if (label == PermAppLabel)
				return PermApp;
			if (label == ContractorLabel)
				return Contractor;
			if (label == TempLabel)
				return Temp;
			if (label == EmployeeLabel)
				return Employee;
			if (label == OtherLabel)
				return Other;

			return AllPersons;
		}
	
		/// <summary>
		/// AllPersons (0) has no branch here, so it and any unknown number return an empty string
		/// rather than "All Persons". ToString(ToConstant(x)) therefore does not give back "All
		/// Persons".
		/// </summary>
		public static string ToString(int cat)
		{
			if (cat == Contact)
				return ContactLabel;
			if (cat == PermApp)
				return PermAppLabel;
			if (cat == Contractor)
				return ContractorLabel;
			if (cat == Temp)
				return TempLabel;
			if (cat == Employee)
				return EmployeeLabel;
			if (cat == Other)
				return OtherLabel;

			return "";
		}
	}

	/// <summary>
	/// String values for a three-way Never/Always/Prompt setting.
	/// </summary>
	public sealed class NeverAlwaysPrompt
	{
		public const string Never = "Never";
		public const string Always = "Always";
		public const string Prompt = "Prompt";
	}

	/// <summary>
	/// Four consecutive message numbers, 0x4145 to 0x4148.
	/// </summary>
	public sealed class WSMsgs
	{
		public const int SP_NewMasterAndDeleteAtom = 0x4145;
		public const int SP_RunFormAndDeleteAtom = 0x4146;
		public const int SP_PersonsSearchWhere = 0x4147;
		public const int SP_CreateNewActivityFromOutlook = 0x4148;
	}

	/// <summary>
	/// Data type codes 0 to 3 for user-defined field values.
	/// </summary>
	public sealed class UDFDataTypes
	{
		public const int TypeString = 0;
		public const int TypeDate = 1;
		public const int TypeDecimal = 2;
		public const int TypeFloat = 3;
	}

	// This class contains constants that describe the entries in the dsModelTableSets array
	public sealed class WSInst
	{
		private WSInst()
		{
		}
		
		/// <summary>
		/// Indexes start at 0; not every number up to TableCount is used.
		/// </summary>
		public const int ncWSMAIN = 0;
		public const int ncSTATES = 1;
		public const int ncTITLES = 2;
		public const int ncDEGREES = 3;
		public const int ncKEYDICT = 4;
		public const int ncCOMSTATUS = 5;
		public const int ncSCHOOLS = 6;
		public const int ncAPPSTAT = 7;
		public const int ncORDSTAT = 8;
		public const int ncSICCODES = 9;
		public const int ncREFSRC = 10;
		public const int ncPERSONS = 11;
		public const int ncCOMPANY = 12;
		public const int ncORDERS = 13;
		public const int ncJOBS = 14;
		public const int ncPERKEY = 15;
		public const int ncCOMKEY = 16;
		public const int ncORDKEY = 17;
		public const int ncSEARCH = 18;
		public const int ncAREACODE = 19;
		public const int ncEDUC = 20;
		public const int ncPASTEMPL = 21;
		public const int ncPERCOM = 22;
		public const int ncCOMCOM = 23;
		public const int ncDFLTPERDATA = 24;
		public const int ncVPERKEY = 25;
		public const int ncVCOMKEY = 26;
		public const int ncVORDKEY = 27;
		public const int ncPACLIENTAUTH = 28;
		public const int ncVPERDEG = 29;
		public const int ncKWCAT = 30;
		public const int ncORDCOM = 31;
		public const int ncRESTEXT = 32;
		public const int ncSTOPDICT = 33;
		public const int ncLISTSPER = 34;
		public const int ncTHESAURUS = 35;
		public const int ncPATIMECARD = 36;
		public const int ncUSERS = 37;
		public const int ncPAFORM = 38;
		public const int ncDFLTMSG = 39;
		public const int ncFAXATTACH = 40;
		public const int ncDFLTSLCT = 41;
		public const int ncPERFILE = 42;
		/// <summary>
		/// No constant in this class uses index 43.
		/// </summary>
		public const int ncCOMFILE = 44;
		public const int ncMISCFILE = 45;
		/// <summary>
		/// Indexes 46 to 48 are not named by any constant here.
		/// </summary>
		public const int ncREPORTS = 49;
		public const int ncDFLTCOLOR = 50;
		public const int ncORDOTHER = 51;
		public const int ncCOMOTHER = 52;
		public const int ncSEARCHCRITERIA = 53;
		public const int ncJOBSCHD1 = 54;
		public const int ncPERCOMCHD1 = 55;
		public const int ncCOMCOMCHD1 = 56;
		public const int ncORDCOMCHD1 = 57;
		public const int ncSRCHMAINORD = 58;
		public const int ncORDERSCHDCOM = 59;
		public const int ncCLIENTDATA = 60;
		public const int ncSRCHMAINCOM = 61;
		public const int ncDFLTCANDPRINT = 62;
		public const int ncDFLTCANDMERGE = 63;
		public const int ncDFLTWINRUN = 64;
		public const int ncDFLTRPTTITLES = 65;
		public const int ncCOMTYPE = 66;
		public const int ncCOMCLASS = 67;
		public const int ncCOMPARENTS = 68;
		public const int ncCOMDIVISIONS = 69;
		public const int ncCOMREGIONS = 70;
		public const int ncCOMOFFICES = 71;
		public const int ncCOMLEVEL = 72;
		public const int ncACTCODES = 73;
		public const int ncACTIVITY = 74;
		public const int ncCOSTCAT = 75;
		public const int ncSRCHMAINPER = 76;
		public const int ncACTLOGPER = 77;
		public const int ncACTLOGCOM = 78;
		public const int ncACTLOGCNT = 79;
		public const int ncACTLOGORD = 80;
		public const int ncACTLOGSRCH = 81;
		public const int ncPERCJOB = 82;
		public const int ncPERSUPP = 83;
		public const int ncPERADDR = 84;
		public const int ncCOUNTRYCODES = 85;
		public const int ncCOMADDR = 86;
		public const int ncRACECODE = 87;
		public const int ncMARITALSTATUS = 88;
		public const int ncEEOCODE = 89;
		public const int ncEEOGROUP = 90;
		public const int ncPERTYPE = 91;
		public const int ncPERCLASS = 92;
		public const int ncEMPLOYEES = 93;
		public const int ncCONTACTS = 94;
		public const int ncEMPLOYEESCHD = 95;
		public const int ncMDIPERTABLES = 96;
		public const int ncMDICOMTABLES = 97;
		public const int ncMDIORDTABLES = 98;
		public const int ncMDISRCHTABLES = 99;
		public const int ncCONTACTSCHD = 100;
		public const int ncORDSUPP = 101;
		/// <summary>
		/// Index 102 is skipped.
		/// </summary>
		public const int ncORDADDR = 103;
		public const int ncDEGLEVEL = 104;
		public const int ncMAJORS = 105;
		public const int ncORDTYPE = 106;
		public const int ncORDCLASS = 107;
		/// <summary>
		/// Index 108 is skipped.
		/// </summary>
		public const int ncEEOCAT = 109;
		public const int ncACTTBLSTANDARD = 110;
		public const int ncCONTRACT = 111;
		public const int ncCONTRACTTBL = 112;
		public const int ncPERMAPP = 113;
		public const int ncPERMAPPTBL = 114;
		public const int ncFAXSEND = 115;
		public const int ncCOMPANYTBL = 116;
		public const int ncCOMPARENTSTBL = 117;
		public const int ncCOMDIVISIONSTBL = 118;
		public const int ncCOMREGIONSTBL = 119;
		public const int ncCOMOFFICESTBL = 120;
		public const int ncPERSONSTBL = 121;
		public const int ncEMPLOYEESTBL = 122;
		public const int ncCONTACTSTBL = 123;
		public const int ncORDERSTBL = 124;
		public const int ncSEARCHTBL = 125;
		public const int ncPLANDAY = 126;
		public const int ncPLANMONTH = 127;
		public const int ncDFLTPHONE = 128;
		public const int ncCOUNTRIES = 129;
		public const int ncALARMLEADTIMEUNITS = 130;
		public const int ncDFLTTBLSET = 131;
		public const int ncDFLTNAMEADDR = 132;
		public const int ncDFLTSYSADM = 133;
		public const int ncDFLTGNRL = 134;
		public const int ncUDFCONTROL = 135;
		public const int ncUDFDATA = 136;
		public const int ncUDFLOVTABLES = 137;
		public const int ncCATEGORY = 138;
		public const int ncEMAILSEND = 139;
		public const int ncORDERSCHDPER = 140;
		public const int ncDFLTMISCSYSADM = 141;
		public const int ncDFLTLOVSET = 142;
		public const int ncDFLTCALEN = 143;
		public const int ncDFLTLOVSEC = 144;
		public const int ncHONORIFIC = 145;
		public const int ncEMAILRCPT = 146;
		public const int ncEMAILATTACH = 147;
		public const int ncPHONENUMBERS = 148;
		public const int ncDFLTAAK = 149;
		public const int ncDFLTSETWINRIGHTS = 150;
		public const int ncDFLTCOMDATA = 151;
		public const int ncDFLTORDDATA = 152;
		public const int ncDFLTACTIVITY = 153;
		public const int ncDFLTFONTS = 154;
		public const int ncPAYTYPE = 155;
		public const int ncCITIZENSHIP = 156;
		public const int ncPERDEMG = 157;
		public const int ncCANDIDATES = 158;
		public const int ncCANDIDATESTBL = 159;
		public const int ncBILLINGUNITS = 160;
		public const int ncWSUSERS = 161;
		public const int ncVPERKEYDICT = 162;
		public const int ncEMPLOYEESLOV = 163;
		public const int ncDFLTWRNFILESTORE = 164;
		public const int ncDFLTWRNSTDDOCS = 165;
		public const int ncLISTSCOM = 166;
		public const int ncDFLTKWUSAGE = 167;
		public const int ncDFLTWORDFAX = 168;
		public const int ncPERLINKS = 169;
		public const int ncCOMLINKS = 170;
		public const int ncORDLINKS = 171;
		/// <summary>
		/// Index 172 is skipped.
		/// </summary>
		public const int ncSAVEDQUERIES = 173;
		public const int ncORDWSJ = 174;
		public const int ncWSJCATEGORY = 175;
		public const int ncWSJLOCATION = 176;
		public const int ncWSJAPRSTATUS = 177;
		public const int ncUSERMASTER = 178;
		public const int ncWSJCBBILLINFO = 179;
		public const int ncCREDITCARDTYPE = 180;
		public const int ncWSJCBFLOVTABLES = 181;
		public const int ncDATABASEMASTER = 182;
		public const int ncORDERSLOV = 183;
		public const int ncINSTANCES = 184;
		public const int ncLISTSORD = 185;
		public const int ncADDUSER = 186;
		/// <summary>
		/// Indexes 187 to 189 are skipped.
		/// </summary>
		public const int ncPAYPERIOD = 190;
		public const int ncPAYAUTH = 191;
		public const int ncPAYAUTHTBL = 192;
		public const int ncBOCLASS = 193;
		public const int ncSAVEDLISTS = 194;
		public const int ncSAVEDLINKS = 195;
		public const int ncSLTBLPER = 196;
		public const int ncSLTBLCOM = 197;
		public const int ncDAILYPLANNER = 198;
		public const int ncAPPTSTATUS = 199;
		public const int ncDFLTPLACETERMDATA = 200;
		public const int ncBATCHREPROCESSING = 201;
		public const int ncSTAFFREPCHANGES = 202;
		public const int ncEMAILADDRESSES = 203;
		/// <summary>
		/// One more than the highest index (203), so an array of this length can hold an entry for
		/// every constant above, with the skipped slots left unnamed.
		/// </summary>
		public const int TableCount = 204;
	}

    /// <summary>
    /// Email address type codes with labels; -1 stands for any or all types.
    /// </summary>
    public sealed class EmailTypes
    {
        private EmailTypes() { }

        public const int AnyAllTypes = -1;
        /// <summary>
        /// Here Primary is 0 and Standard is 1, while PhoneNumberTypes uses 0 for Standard, so
        /// values from the two classes must not be mixed.
        /// </summary>
        public const int Primary = 0;
        public const int Standard = 1;

        public const string AnyAllTypesLabel = "Any/All Type";
        public const string StandardLabel = "Standard";
        public const string PrimaryEmailLabel = "Primary";

        /// <summary>
        /// Unknown codes give an empty string.
        /// </summary>
        public static string EmailTypeToLabel(int TypeCodeToTranslate)
        {
            switch (TypeCodeToTranslate)
            {
                case AnyAllTypes:
                    return AnyAllTypesLabel;
                case Standard:
                    return StandardLabel;
                case Primary:
                    return PrimaryEmailLabel;
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Phone number type codes with labels; -1 stands for any or all types.
    /// </summary>
    public sealed class PhoneNumberTypes
    {
        private PhoneNumberTypes() { }

        public const int AnyAllTypes = -1;
        public const int Standard = 0;
        public const int PrimaryFax = 1;
        public const int PrimaryVoice = 2;

        public const string AnyAllTypesLabel = "Any/All Type";
        public const string StandardLabel = "Standard";
        public const string PrimaryVoiceLabel = "Primary Voice";
        public const string PrimaryFaxLabel = "Primary Fax";

        /// <summary>
        /// Unknown codes give an empty string.
        /// </summary>
        public static string PhoneNumberTypeToLabel(int TypeCodeToTranslate)
        {
            switch (TypeCodeToTranslate)
            {
                case AnyAllTypes:
                    return AnyAllTypesLabel;
                case Standard:
                    return StandardLabel;
                case PrimaryFax:
                    return PrimaryFaxLabel;
                case PrimaryVoice:
                    return PrimaryVoiceLabel;
                default:
                    return string.Empty;
            }
        }
    }

	/// <summary>
	/// Integer codes 0 to 3 for how a user is linked to an activity.
	/// </summary>
	public sealed class ActUserLinkTypes
	{
		public ActUserLinkTypes()
		{
		}
		public const int Included = 0;
		public const int AAKNotify = 1;
		public const int UserNotify = 2;
		public const int Acknowledge = 3;
	}

	/// <summary>
	/// Display strings for time units, listed in no particular order.
	/// </summary>
	public sealed class WSTimeUnitLabels
	{
		public WSTimeUnitLabels()
		{
		}
		public const string Minutes = "Minutes";
		public const string Days = "Days";
		public const string Hours = "Hours";
		public const string Weeks = "Weeks";
		public const string Months = "Months";
		public const string Years = "Years";
	}

	/// <summary>
	/// Whether an activity log entry was made by a user (0) or automatically (1).
	/// </summary>
	public sealed class ActLogTypes
	{
		public ActLogTypes()
		{
		}
		public const int UserCreated	= 0;
		public const int AAKCreated		= 1;
	}

	/// <summary>
	/// Sync state codes: 0 for not synced, then one code for each sync direction.
	/// </summary>
	public sealed class ActSyncStat
	{
		public ActSyncStat()
		{
		}
		public const int NotSyncd	 = 0;
		public const int SyncdFromOL = 1;
		public const int SyncdFromWS = 2;
	}

	/// <summary>
	/// Operation codes 0 to 5; nReport and nNewRow sit between the usual CRUD verbs, so the numbers
	/// do not follow a select/insert/update/delete order.
	/// </summary>
	public sealed class CrudTypes
	{
		public CrudTypes()
		{
		}
		public const int nSelect	= 0;
		public const int nInsert	= 1;
		public const int nUpdate	= 2;
		public const int nReport	= 3;
		public const int nNewRow	= 4;
		public const int nDelete	= 5;
	}

	/// <summary>
	/// Event codes numbered from 0, plus one negative special value.
	/// </summary>
	public sealed class AAKConstants
	{
		/// <summary>
		/// At -1, this is outside the 0-based range counted by AAKConstantCount.
		/// </summary>
		public const int NextContact		= -1;
		public const int CreatePerson		= 0;
		public const int CreateCompany		= 1;
		public const int CreateOrder		= 2;
		public const int DeletePerson		= 3;
		public const int DeleteCompany		= 4;
		public const int DeleteOrder		= 5;
		public const int OrderClose			= 6;
		public const int FaxSent			= 7;
		public const int EmailSent			= 8;
		public const int PhoneIn			= 9;
		public const int PhoneOut			= 10;
		public const int ReportPrint		= 11;
		public const int MailMerge			= 12;
		public const int NewResume			= 13;
		public const int AddResume			= 14;
		public const int Reindex			= 15;
		public const int ResumeSubmit		= 16;
		public const int UserLogin			= 17;
		public const int UserLogout			= 18;
		public const int WSJSendGood		= 19;
		public const int WSJSendBad			= 20;
        public const int WSJApplReg			= 21;
        public const int EntityMerge = 22;
        public const int EmailReceived = 23;
        // Outlook Import Stuff
        public const int OutlookImport		= 24;
        public const int OutlookSync		= 25;
        public const int OutlookEmailSent   = 26;
        public const int OutlookEmailRecvd  = 27;

		/// <summary>
		/// Equals the number of non-negative codes (0 to 27) and must be raised whenever a code is
		/// added.
		/// </summary>
		public const int AAKConstantCount	= 28;
	}
	
	/// <summary>
	/// SQL Server reports error number 2601 when a row would duplicate a key in a unique index.
	/// </summary>
	public sealed class WSSqlErrorCodes
	{
		// IxroDor error code constants (defined MS SQL Server, user defined error codes or errors specific to IxroDor)
		public const int DuplicateKey = 2601;
	}			

	/// <summary>
	/// Priority scheme codes 0 to 6 for mapping phone numbers during Outlook sync.
	/// </summary>
	public sealed class OutlookPhoneNumberMappingType
	{	
		public const int ByOutlookPriority			= 0;
		public const int ByGoodLinkPriority			= 1;
		public const int ByActiveSyncPriority		= 2;
		public const int ByBlackBerryPriority		= 3;
		public const int ByPalmOSPriority			= 4;
		public const int ByWindowsMobilePriority	= 5;
		public const int ByOtherIndexesPriority		= 6;	
	}

	/// <summary>
	/// Input kind codes 0 to 6 for the parser.
	/// </summary>
	public sealed class WSParseInputTypes
	{
		// Map of cross module calls in WSProc32.dll
		public const int WSRESUMEPTR			= 0;
		public const int WSLPSTRPTR				= 1;
		public const int WSWORDAUTOMATIONPTR	= 2;
		public const int WSWORDFILEPTR			= 3;
		public const int WSWORDCLIPBOARD		= 4;
		public const int WSRTFTXTPTR			= 5;
		public const int WSEXECUTABLE			= 6;
	}

	public sealed class WSParseSources
	{
		// Map of cross module calls in WSProc32.dll
		public const int WSP_SRC_WSMAINCLB		= 1;
		/// <summary>
		/// These source codes start at 1; no source uses 0.
		/// </summary>
		public const int WSP_SRC_WSRESUME		= 2;
		public const int WSP_SRC_WSPROC			= 3;
		public const int WSP_SRC_WSWORD			= 4;
		public const int WSP_SRC_WSOUTLOOK		= 5;
		public const int WSP_SRC_WSBATCH		= 6;
		public const int WSP_SRC_WSIMPORT		= 7;
	}
}
