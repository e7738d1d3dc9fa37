/*
 * Holds the fixed settings PhoneNumber uses to split phone text into parts and to rebuild it.
 * Every value is static with no setter, so all instances see the same settings, and the empty
 * constructor has nothing to initialise. With these values, country 010, area 555, local 5551234,
 * extension 12 and description "Home" format as "+010 (555) 555-1234 x12 Home".
 */
using System.Data.SqlClient;
using WSCommon;

namespace IxroDor.Importer
{
	/// <summary>
    /// Phone number Default Values.
    /// </summary>
    public class DefaultValuesPhoneNumber
    {
        /// <summary>
        /// Static fields mean each new DefaultValuesPhoneNumber created by a PhoneNumber reads
        /// these same values rather than holding its own copy.
        /// </summary>
        static string _dfltCountryCode = "010";
        static string _dfltCountryDesc = "United States";
        static string _dfltAreaCode = "";
        static string _dfltAreaCodeDesc = "";
        static bool _areaCodeFixedLen = true;
        static bool _locNumFixedLen = true;
        /// <summary>
        /// The lengths are the maximum number of characters the parser takes for each part: 3 for
        /// the country code, 3 for the area code and 7 for the local number, with punctuation not
        /// counted.
        /// </summary>
        static int _countryCodeLen = 3;
        /// <summary>
        /// Lead and trail strings are matched when parsing and emitted when formatting. An area
        /// code is read after "(" and ended by ") ", and is written back the same way.
        /// </summary>
        static string _countryCodeLeadChars = "+";
        static string _countryCodeTrailChars = " ";
        static int _areaCodeLen = 3;
        static string _areaCodeLeadChars = "(";
        static string _areaCodeTrailChars = ") ";
        static int _locNumLen = 7;
        static string _locNumPuncChars = "-";
        /// <summary>
        /// When formatting, a prefix length of 3 counted from the left splits "5551234" into "555"
        /// and "1234", which are joined by the punctuation string as "555-1234".
        /// </summary>
        static int _prefixLen = 3;
        static bool _prefixFromLeft = true;
        /// <summary>
        /// When parsing, "x" introduces an extension and "/" a description. On output the extension
        /// keeps its "x", but the description is written without "/".
        /// </summary>
        static string _extLeadChar = "x";
        static string _descLeadChar = "/";

        /// <summary>
        /// Constructor.
        /// </summary>
        public DefaultValuesPhoneNumber()
        {
        }

        public string DfltCountryCode
        {
            get { return _dfltCountryCode; }
        }

        public string DfltCountryDesc
        {
            get { return _dfltCountryDesc; }
        }

        public string DfltAreaCode
        {
            get { return _dfltAreaCode; }
        }

        public string DfltAreaCodeDesc
        {
            get { return _dfltAreaCodeDesc; }
        }

        public bool AreaCodeFixedLen
        {
            get { return _areaCodeFixedLen; }
        }

        public bool LocNumFixedLen
        {
            get { return _locNumFixedLen; }
        }

        public int CountryCodeLen
        {
            get { return _countryCodeLen; }
        }

        public string CountryCodeLeadChars
        {
            get { return _countryCodeLeadChars; }
        }

        public string CountryCodeTrailChars
        {
            get { return _countryCodeTrailChars; }
        }

        public int AreaCodeLen
        {
            get { return _areaCodeLen; }
        }

        public string AreaCodeLeadChars
        {
            get { return _areaCodeLeadChars; }
        }

        public string AreaCodeTrailChars
        {
            get { return _areaCodeTrailChars; }
        }

        public int LocNumLen
        {
            get { return _locNumLen; }
        }

        public string LocNumPuncChars
        {
            get { return _locNumPuncChars; }
        }

        public int PrefixLen
        {
            get { return _prefixLen; }
        }

        public bool PrefixFromLeft
        {
            get { return _prefixFromLeft; }
        }

        public string ExtLeadChar
        {
            get { return _extLeadChar; }
        }

        public string DescLeadChar
        {
            get { return _descLeadChar; }
        }
    }
}
