/*
 * Holds one UDF value for one entity, stored in the typed field chosen by the data type code. The
 * constructor converts the text value and records the IDs only after every check and the
 * conversion succeed. A rejected record therefore keeps zero IDs: IsValid returns false and
 * UDFDataValue returns null. DBDataColumnName names the table column that matches the data type.
 */
using System;
using System.Data.SqlClient;
using WSCommon;

namespace IxroDor.Importer
{
	/// <summary>
    /// Class to hold UDF record values.
    /// </summary>
    public class UDFRecord
    {
        int _udfID = 0;
        int _udfEntID = 0;
        string _udfEntityType = null;
        int _udfDataType = 0;
        string _udfString = null;
        DateTime _udfDate = default(DateTime);
        decimal _udfDecimal = 0;
        /// <summary>
        /// Only the field matching _udfDataType is set; the other three keep their defaults.
        /// </summary>
        float _udfFloat = 0;

        public int UDFID { get { return _udfID; } }

        public int UDFEntID { get { return _udfEntID; } }

        public string UDFEntityType { get { return _udfEntityType; } }

        public int UDFDataType { get { return _udfDataType; } }

        public string UDFDataValue
        {
            get 
            {
                // These are the same checks IsValid makes, so an invalid record never reports a
                // value.
                if (_udfID <= 0 || _udfEntID <= 0 || String.IsNullOrEmpty(_udfEntityType) == true)
                {
                    return null;
                }

                // Values are turned back into text with current-culture formatting. Dates lose
                // their time part, so the text may differ from what was passed in.
                switch (_udfDataType)
                {
                    case UDFDataTypes.TypeString:
                        return _udfString;
                    case UDFDataTypes.TypeDecimal:
                        return _udfDecimal.ToString();
                    case UDFDataTypes.TypeDate:
                        return _udfDate.ToShortDateString();
                    case UDFDataTypes.TypeFloat:
                        return _udfFloat.ToString();
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public UDFRecord(int udfID, int udfEntID, string udfEntityType, int udfDataType, string udfData)
        {
            // Any failed check returns before the IDs are stored, leaving every field at its
            // default. Conversion errors such as FormatException are not caught and reach the
            // caller. A null udfData converts to 0 for decimal and float and to DateTime.MinValue
            // for dates. Example: ID 5, entity 10, "P", decimal type and "12.50" store 12.50,
            // which UDFDataValue returns as "12.50" under a culture that uses "." for decimals.
            if (udfID <= 0)
            {
                return;
            }

            if (udfEntID <= 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(udfEntityType) == true)
            {
                return;
            }

            switch (udfDataType)
            {
                case UDFDataTypes.TypeString:
                    _udfString = udfData;
                    break;
                case UDFDataTypes.TypeDecimal:
                    _udfDecimal = Convert.ToDecimal(udfData);
                    break;
                case UDFDataTypes.TypeDate:
                    _udfDate = Convert.ToDateTime(udfData);
                    break;
                case UDFDataTypes.TypeFloat:
                    _udfFloat = Convert.ToSingle(udfData);
                    break;
                // An unknown data type code is rejected like the failed checks above, so the
                // record stays invalid.
                default:
                    return;
            }

            _udfID = udfID;
            _udfEntID = udfEntID;
            _udfEntityType = udfEntityType;
            _udfDataType = udfDataType;
        }

        public bool IsValid()
        {
            if (_udfID <= 0)
            {
                return false;
            }

            if (_udfEntID <= 0)
            {
                return false;
            }

            if (string.IsNullOrEmpty(_udfEntityType) == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses the table column that holds this record's value according to its data type, and
        /// returns null for a code outside the four known types.
        /// </summary>
        public string DBDataColumnName()
        {
            switch (_udfDataType)
            {
                case UDFDataTypes.TypeString:
                    return "UDFSTRING";
                case UDFDataTypes.TypeDecimal:
                    return "UDFDECIMAL";
                case UDFDataTypes.TypeDate:
                    return "UDFDATE";
                case UDFDataTypes.TypeFloat:
                    return "UDFFLOAT";
                default:
                    return null;
            }
        }
    }
}
