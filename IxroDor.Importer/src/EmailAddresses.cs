using System.Data.SqlClient;
using System.Collections.Generic;

namespace IxroDor.Importer
{
	/// <summary>
    /// List of email addresses.
    /// </summary>
    public class EmailAddresses : List<EmailAddress>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EmailAddresses()
        {
        }
    }
}
