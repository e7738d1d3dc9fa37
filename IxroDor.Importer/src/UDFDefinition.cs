/*
 * Holds one UDF definition as settable properties, with every field at zero, null or
 * default(DateTime) until it is assigned. Setting Name also updates KeyNameUpper, which has no
 * setter of its own: it becomes the upper-cased name, or null when the name is null or empty.
 * SqlServerDataType maps the numeric DataType code to a SQL Server type name using the
 * WSCommon.UDFDataTypes constants.
 */
using System;
using System.Data.SqlClient;

namespace IxroDor.Importer
{
	/// <summary>
    /// Class to hold UDF definitions.
    /// </summary>
    public class UDFDefinition
    {
        /// <summary>
        /// Kept in step only by the Name setter and upper-cased with the current culture, so
        /// "Region" gives "REGION".
        /// </summary>
        string _keyNameUpper = null;

        int _id = 0;
        string _name = null;
        string _entityType = null;
        int _category = 0;
        string _udfDesc = null;
        int _required = 0;
        int _displayOrder = 0;
        int _dataType = 0;
        int _lovTable = 0;
        int _lovSysadmOnly = 0;
        int _lovRequired = 0;
        int _decPrecision = 0;
        int _dataFormat = 0;
        int _dateDfltUseSysdate = 0;
        string _defaultValue = null;
        float _defaultFloat = 0f;
        decimal _defaultDecimal = 0;
        DateTime _defaultDate = default(DateTime);
        string _fieldPicture = null;
        DateTime _created = default(DateTime);

        /// <summary>
        /// Constructor.
        /// </summary>
        public UDFDefinition()
        {
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string KeyNameUpper
        {
            get { return _keyNameUpper; }
        }

        public string Name
        {
            get { return _name; }
            // Changing Name always recomputes KeyNameUpper, so the two cannot drift apart through
            // this property.
            set
            {
                _name = value;
                if (string.IsNullOrEmpty(_name))
                {
                    _keyNameUpper = null;
                }
                else
                {
                    _keyNameUpper = _name.ToUpper();
                }
            }
        }

        public string EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        public int Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public string UDFDesc
        {
            get { return _udfDesc; }
            set { _udfDesc = value; }
        }

        public int Required
        {
            get { return _required; }
            set { _required = value; }
        }

        public int DisplayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; }
        }

        public int DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        public int LOVTable
        {
            get { return _lovTable; }
            set { _lovTable = value; }
        }

        public int LOVSysadmOnly
        {
            get { return _lovSysadmOnly; }
            set { _lovSysadmOnly = value; }
        }

        public int LOVRequired
        {
            get { return _lovRequired; }
            set { _lovRequired = value; }
        }

        public int DecPrecision
        {
            get { return _decPrecision; }
            set { _decPrecision = value; }
        }

        public int DataFormat
        {
            get { return _dataFormat; }
            set { _dataFormat = value; }
        }

        public int DateDfltUseSysdate
        {
            get { return _dateDfltUseSysdate; }
            set { _dateDfltUseSysdate = value; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public float DefaultFloat
        {
            get { return _defaultFloat; }
            set { _defaultFloat = value; }
        }

        public decimal DefaultDecimal
        {
            get { return _defaultDecimal; }
            set { _defaultDecimal = value; }
        }

        public DateTime DefaultDate
        {
            get { return _defaultDate; }
            set { _defaultDate = value; }
        }

        public string FieldPicture
        {
            get { return _fieldPicture; }
            set { _fieldPicture = value; }
        }

        public DateTime Created
        {
            get { return _created; }
            set { _created = value; }
        }

        /// <summary>
        /// Returns only the bare type name, with no length or precision, for the four known data
        /// type codes. Any other DataType value gives an empty string rather than an exception.
        /// </summary>
        public string SqlServerDataType()
        {
            switch (_dataType)
            {
                case WSCommon.UDFDataTypes.TypeString:
                    return "varchar";
                case WSCommon.UDFDataTypes.TypeDecimal:
                    return "decimal";
                case WSCommon.UDFDataTypes.TypeDate:
                    return "datetime";
                case WSCommon.UDFDataTypes.TypeFloat:
                    return "float";
                default:
                    return String.Empty;
            }
        }
    }
}
