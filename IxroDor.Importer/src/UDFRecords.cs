using System.Data.SqlClient;
using System.Collections.Generic;

namespace IxroDor.Importer
{
	/// <summary>
    /// List of UDF records.
    /// </summary>
    class UDFRecords : List<UDFRecord>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UDFRecords()
        {
        }
    }
}
