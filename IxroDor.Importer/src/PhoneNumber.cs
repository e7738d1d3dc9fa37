/*
 * Splits free-form phone text into country code, area code, local number, extension and
 * description, and rebuilds a formatted string from those parts using the shared
 * DefaultValuesPhoneNumber settings. The constructor and the PhoneNumberString setter both call
 * ParseAndStore. ParseAndStore clears all five parts, reads either a dotted "AAA.PPP.LLLL" form or
 * the normal form, then treats the remaining text as an extension and/or a description.
 * ParseAndRemoveComponent is the shared step: it takes one part off the front of a StringBuilder
 * and returns the rest through ref. The getter and ToString call Format, so setting a part
 * directly changes the text they return.
 */
using System;
using System.Text;
using WSCommon;

namespace IxroDor.Importer
{
	/// <summary>
    /// Class used to represent a phonenumber text string.
    /// </summary>
    public class PhoneNumber
    {
        /// <summary>
        /// These fields are not touched by parsing; only the five text parts below are cleared and
        /// refilled by ParseAndStore.
        /// </summary>
        int _id = 0;
        int _replicID = 0;
        string _wsRID = string.Empty;
        string _entityType = string.Empty;
        int _numberType = 0;
        string _countryCode = string.Empty;
        string _areaCode = string.Empty;
        string _localNumber = string.Empty;
        string _extension = string.Empty;
        string _description = string.Empty;
        /// <summary>
        /// Each instance creates its own defaults object, but the values behind it are static and
        /// therefore shared.
        /// </summary>
        DefaultValuesPhoneNumber _defaults = new DefaultValuesPhoneNumber();

        /// <summary>
        /// Constructor.
        /// </summary>
        public PhoneNumber(string phoneNumberText)
        {
            ParseAndStore(phoneNumberText);
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string WSRID
        {
            get { return _wsRID; }
        }

        public int ReplicID
        {
            get { return _replicID; }
            set { _replicID = value; }
        }

        public string EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        public int NumberType
        {
            get { return _numberType; }
            set { _numberType = value; } 
        }

        public string CountryCode
        {
            get { return _countryCode; }
            set { _countryCode = value; }
        }

        public string AreaCode
        {
            get { return _areaCode; }
            set { _areaCode = value; }
        }

        public string LocalNumber
        {
            get { return _localNumber; }
            set { _localNumber = value; }
        }

        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// The getter rebuilds the text on every read. The setter reparses the value and replaces
        /// all five parts, including any set one by one earlier; the formatted string ParseAndStore
        /// returns is discarded here.
        /// </summary>
        public string PhoneNumberString
        {
            get { return Format(_countryCode, _areaCode, _localNumber, _extension, _description); }
            set { ParseAndStore(value); }
        }

        public override string ToString()
        {
            return this.PhoneNumberString;
        }

        #region Private Members

        /// <summary>
        /// Parses component from a phoneNumber string.
        /// </summary>
        private int ParseAndRemoveComponent(ref StringBuilder input, ref string result, string leadChars, string trailChars, string puncChars, int maxLen)
        {
            // Works on a copy and, on success, replaces the caller's builder with the copy's
            // remainder. After leading whitespace is stripped and leadChars removed if present,
            // characters are copied into result until maxLen (or the whole remainder if maxLen is
            // negative or too large). Punctuation is skipped, a full trail sequence or a space
            // ends the part, and a lone first trail character is dropped. Example: "(555)
            // 555-1234" with "(", ") " and max 3 gives "555" and leaves "555-1234". Returns the
            // result length; null or empty input gives a null result and 0.
            const Char CHAR_SPACE = ' ';

            try
            {
                result = null;

                if (input == null || input.Length == 0)
                {
                    return 0;
                }

                string firstCharOfTrail;

                // An empty trail or punctuation string becomes an empty marker, which never equals
                // a one-character string in the loop, so that kind of handling is effectively
                // switched off.
                if (trailChars == null || trailChars.Length == 0)
                {
                    firstCharOfTrail = String.Empty;
                }
                else
                {
                    firstCharOfTrail = trailChars[0].ToString();
                }

                string firstCharOfPunc;

                if (puncChars == null || puncChars.Length == 0)
                {
                    firstCharOfPunc = String.Empty;
                }
                else
                {
                    firstCharOfPunc = puncChars[0].ToString();
                }

                StringBuilder tempInput = new StringBuilder(input.ToString());
                StringBuilder tempResult = new StringBuilder(input.Length);

                // Continues only when StripLeadingWhiteSpace returns a positive value; otherwise
                // result is empty and the caller gets back the stripped copy.
                if (WSString.StripLeadingWhiteSpace(ref tempInput) > 0)
                {
                    if (tempInput.ToString().StartsWith(leadChars))
                    {
                        tempInput.Remove(0, leadChars.Length);
                    }

                    if (maxLen < 0 || maxLen > tempInput.Length)
                    {
                        maxLen = tempInput.Length;
                    }

                    while (tempResult.Length < maxLen && tempInput.Length > 0)
                    {
                        if (tempInput[0].ToString() == firstCharOfPunc)
                        {
                            if (tempInput.ToString().StartsWith(puncChars))
                            {
                                tempInput.Remove(0, puncChars.Length);
                            }
                            else
                            {
                                tempInput.Remove(0, 1);
                            }
                        }
                        else if (tempInput[0].ToString() == firstCharOfTrail)
                        {
                            if (tempInput.ToString().StartsWith(trailChars))
                            {
                                tempInput.Remove(0, trailChars.Length);
                                break;
                            }
                            else
                            {
                                tempInput.Remove(0, 1);
                            }
                        }
                        else if (tempInput[0] == CHAR_SPACE)
                        {
                            tempInput.Remove(0, 1);
                            break;
                        }
                        else
                        {
                            tempResult.Append(tempInput[0]);
                            tempInput.Remove(0, 1);
                        }
                    }

                    // If the part reached maxLen without meeting its trail, a trail sequence at
                    // the very front is still consumed. This is how the ") " after "555" is
                    // removed before the local number is read.
                    if (tempResult.Length == maxLen && tempInput.Length > 0 && tempInput.ToString().StartsWith(trailChars))
                    {
                        tempInput.Remove(0, trailChars.Length);
                    }
                }

                result = tempResult.ToString();
                input = tempInput;

                return result.Length;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as a zero-length part; result may then still be
                // null from its reset above.
                WSErrLog.ExceptionHandler(ex);
                return 0;
            }
        }

        /// <summary>
        /// Format a local number. 
        /// </summary>
        private string Format(string countryCode, string areaCode, string localNumber, string extension, string description)
        {
            // Each part is appended only when it is non-empty. The local number is split only when
            // the prefix length is positive and shorter than the number, so "555" stays whole
            // while "1234" becomes "123-4". Errors are logged and give an empty string.
            try
            {
                StringBuilder formattedPhone = new StringBuilder(512);

                if (countryCode != null && countryCode.Length > 0)
                {
                    formattedPhone.AppendFormat("{0}{1}{2}", _defaults.CountryCodeLeadChars, countryCode, _defaults.CountryCodeTrailChars);
                }

                if (areaCode != null && areaCode.Length > 0)
                {
                    formattedPhone.AppendFormat("{0}{1}{2}", _defaults.AreaCodeLeadChars, areaCode, _defaults.AreaCodeTrailChars);
                }

                if (localNumber != null && localNumber.Length > 0)
                {
                    if (_defaults.PrefixLen > 0 && _defaults.PrefixLen < localNumber.Length)
                    {
                        if (_defaults.PrefixFromLeft)
                        {
                            // The tail starts right after the prefix.
                            formattedPhone.AppendFormat("{0}{1}{2}", localNumber.Substring(0, _defaults.PrefixLen), _defaults.LocNumPuncChars, localNumber.Substring(_defaults.PrefixLen));
                        }
                        else
                        {
                            // Example with "5551234" and a prefix length of 4: the head is "555"
                            // (7 minus 4 characters) and the tail the last 4, giving "555-1234".
                            formattedPhone.AppendFormat("{0}{1}{2}", localNumber.Substring(0, localNumber.Length - _defaults.PrefixLen), _defaults.LocNumPuncChars, localNumber.Substring(localNumber.Length - _defaults.PrefixLen));
                        }
                    }
                    else
                    {
                        formattedPhone.Append(localNumber);
                    }
                }

                if (extension != null && extension.Length > 0)
                {
                    formattedPhone.AppendFormat(" {0}{1}", _defaults.ExtLeadChar, extension);
                }

                if (description != null && description.Length > 0)
                {
                    formattedPhone.AppendFormat(" {0}", description);
                }

                return formattedPhone.ToString();
            }
            catch (Exception ex)
            {
                WSErrLog.ExceptionHandler(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Parse phone number normally.
        /// </summary>
        private void ParsePhoneNumberStringNormally(ref StringBuilder phoneNumberString, ref string countryCode, ref string areaCode, ref string localNumber)
        {
            // The country code is read only when the text starts with "+". The area code is always
            // attempted, so "555-1234" yields area code "555" and local number "1234".
            if (phoneNumberString.ToString().StartsWith(_defaults.CountryCodeLeadChars))
            {
                ParseAndRemoveComponent(ref phoneNumberString, ref countryCode, _defaults.CountryCodeLeadChars, _defaults.CountryCodeTrailChars, String.Empty, _defaults.CountryCodeLen);
            }

            ParseAndRemoveComponent(ref phoneNumberString, ref areaCode, _defaults.AreaCodeLeadChars, _defaults.AreaCodeTrailChars, String.Empty, _defaults.AreaCodeLen);
            ParseAndRemoveComponent(ref phoneNumberString, ref localNumber, String.Empty, String.Empty, _defaults.LocNumPuncChars, _defaults.LocNumLen);
        }

        /// <summary>
        /// Creates a formated phonenumber and stores the components based on the input.
        /// </summary>
        private string ParseAndStore(string input)
        {
            // All five parts are set to null before any checks, so empty or whitespace-only input
            // leaves every part null and IsEmpty true. The new parts are stored only after Format
            // succeeds.
            try
            {
                string formattedPhoneNumberString = null;
                _countryCode = null;
                _areaCode = null;
                _localNumber = null;
                _extension = null;
                _description = null;

                if (input == null || input.Length == 0)
                {
                    return String.Empty;
                }

                StringBuilder phoneNumberString = new StringBuilder(input);
                if (WSString.StripLeadingWhiteSpace(ref phoneNumberString) <= 0)
                {
                    return String.Empty;
                }

                string country = null;
                string localArea = null;
                string localPhone = null;
                string ext = null;
                string desc = null;

                // The length test keeps indexes 3 and 7 in range. "555.555.1234" takes the dotted
                // path and gives area "555" and local "5551234", with no country code.
                if (phoneNumberString.Length >= 8)
                {
                    if (phoneNumberString[3] == '.' && phoneNumberString[7] == '.')
                    {
                        ParseAndRemoveComponent(ref phoneNumberString, ref localArea, ".", ".", string.Empty, _defaults.AreaCodeLen);
                        ParseAndRemoveComponent(ref phoneNumberString, ref localPhone, string.Empty, string.Empty, ".", _defaults.LocNumLen);
                    }
                    else
                    {
                        ParsePhoneNumberStringNormally(ref phoneNumberString, ref country, ref localArea, ref localPhone);
                    }
                }
                else
                {
                    ParsePhoneNumberStringNormally(ref phoneNumberString, ref country, ref localArea, ref localPhone);
                }

                // Whatever follows the local number is either a description, when it starts with
                // "/", or an extension read up to the next space with "x" and "-" dropped.
                int posn = WSString.StripLeadingWhiteSpace(ref phoneNumberString);
                if (posn > 0)
                {
                    posn = phoneNumberString.ToString().IndexOf(_defaults.DescLeadChar);
                    if (posn == 0)
                    {
                        phoneNumberString.Remove(0, _defaults.DescLeadChar.Length);
                        desc = phoneNumberString.ToString();
                    }
                    else
                    {
                        ParseAndRemoveComponent(ref phoneNumberString, ref ext, _defaults.ExtLeadChar, string.Empty, _defaults.LocNumPuncChars, -1);
                        // posn still holds the position of "/" in the remainder. When there is no
                        // "/" at all and the extension is not numeric by WSString.IsStringNumeric,
                        // its text is put back with a space and becomes part of the description
                        // instead.
                        if (posn < 0 && WSString.IsStringNumeric(ext) == false)
                        {
                            phoneNumberString.Insert(0, ext + " ");
                            ext = null;
                        }

                        if (WSString.StripLeadingWhiteSpace(ref phoneNumberString) > 0)
                        {
                            posn = phoneNumberString.ToString().IndexOf(_defaults.DescLeadChar);
                            // A marker found somewhere in the remainder is removed where it stands.
                            if (posn >= 0)
                            {
                                phoneNumberString.Remove(posn, _defaults.DescLeadChar.Length);
                            }

                            desc = phoneNumberString.ToString();
                        }
                    }
                }

                // Example: "(555) 555-1234 x12 /Office" leaves " x12 /Office" here, giving
                // extension "12" and description "Office".
                formattedPhoneNumberString = Format(country, localArea, localPhone, ext, desc);
                _countryCode = country;
                _areaCode = localArea;
                _localNumber = localPhone;
                _extension = ext;
                _description = desc;

                return formattedPhoneNumberString;
            }
            catch (Exception ex)
            {
                // Logs the failure and rethrows. Because the parts were cleared at the start, a
                // failed parse leaves them all null.
                WSErrLog.ExceptionHandler(ex);
                throw ex;
            }
        }

        /// <summary>
        /// True only when all five text parts are null or empty, as after empty or whitespace-only
        /// input; the ID and type fields are not considered.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(_countryCode) == true
                && string.IsNullOrEmpty(_areaCode)  == true
                && string.IsNullOrEmpty(_localNumber) == true
                && string.IsNullOrEmpty(_extension)  == true
                && string.IsNullOrEmpty(_description) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
