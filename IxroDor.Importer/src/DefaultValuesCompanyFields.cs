/*
 * Loads default company field values from the DFLTCOMDATA table for one staff rep and exposes them
 * as read-only properties. The constructor first queries by the given user name and, if no row
 * matches, queries again for "SYSADM". When neither query finds a row, the field initializers stay
 * in effect. ComLevel, Annual_Sales and Num_Emp are never read from the table. Staff_Rep,
 * CreatedBy and UpdatedBy all return the user name passed to the constructor.
 */
using System;
using System.Data.SqlClient;
using WSCommon;

namespace IxroDor.Importer
{
	/// <summary>
    /// Class for specifying the contents of the DFLTCOMDATA table.
    /// </summary>
    class DefaultValuesCompanyFields
    {
        /// <summary>
        /// These initial values are what the properties return when neither lookup finds a row;
        /// status, fee terms and the other table columns are overwritten only on a hit.
        /// </summary>
        string _status = "Active";
        string _comLevel = "1 Main";
        string _fee_Terms = string.Empty;
        string _pay_Terms = string.Empty;
        string _relo_Policy = string.Empty;
        string _benefits = string.Empty;
        string _perks = string.Empty;
        float _annual_Sales = 0;
        float _num_Emp = 0;
        string _userName = string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DefaultValuesCompanyFields(string connectionString, string userName)
        {
            _userName = userName;

            // Starts as the caller's name and is switched to "SYSADM" before the second pass, so
            // the table's SYSADM row acts as the fallback default.
            string checkUserName = userName;
            SqlDataReader reader = null;

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                try
                {
                    conn.Open();

                    // At most two passes: the user first, then SYSADM. If the caller is already
                    // "SYSADM", the first miss ends the loop, so the same query does not run
                    // twice.
                    for ( int loop = 1; loop <= 2; loop++)
                    {
                        string sql = "SELECT COMSTAT, FEE_TERMS, PAY_TERMS, RELO_POLICY, BENEFITS, PERKS FROM DFLTCOMDATA WHERE STAFF_REP = @staffRep";
                        SqlCommand cmd = new SqlCommand(sql, conn);
                        // A null user name is sent as an empty string, so the first pass then
                        // matches only rows whose STAFF_REP equals the empty string.
                        cmd.Parameters.AddWithValue("@staffRep", (object)checkUserName ?? string.Empty);
                        reader = cmd.ExecuteReader();

                        // Only the first matching row is used, and its columns are taken by
                        // position in SELECT order. A DBNull column becomes an empty string
                        // through ToString. The break leaves the reader open, and the finally
                        // block closes it.
                        if (reader.Read())
                        {
                            _status = reader[0].ToString();
                            _fee_Terms = reader[1].ToString();
                            _pay_Terms = reader[2].ToString();
                            _relo_Policy = reader[3].ToString();
                            _benefits = reader[4].ToString();
                            _perks = reader[5].ToString();
                            break;
                        }

                        // A miss must close the reader before the second ExecuteReader on the same
                        // connection, because a connection normally allows only one open reader.
                        if (reader != null)
                        {
                            reader.Close();
                        }

                        if (checkUserName == "SYSADM")
                        {
                            break;
                        }
                        else
                        {
                            checkUserName = "SYSADM";
                        }
                    }
                }
                catch (Exception ex)
                {
                    WSErrLog.ExceptionHandler(ex);
                    throw ex;
                }
                finally 
                {
                    // Closes the reader that a successful read left open after the break, or that
                    // an exception interrupted.
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
        }

        public string Status
        {
            get { return _status; }
        }

        public string ComLevel
        {
            get { return _comLevel; }
        }

        public string Fee_Terms
        {
            get { return _fee_Terms; }
        }

        public string Pay_Terms
        {
            get { return _pay_Terms; }
        }

        public string Relo_Policy
        {
            get { return _relo_Policy; }
        }

        public string Benefits
        {
            get { return _benefits; }
        }

        public string Perks
        {
            get { return _perks; }
        }

        public float Annual_Sales
        {
            get { return _annual_Sales; }
        }

        public float Num_Emp
        {
            get { return _num_Emp; }
        }

        /// <summary>
        /// All three of these properties return the same user name that was given to the
        /// constructor.
        /// </summary>
        public string Staff_Rep { get { return _userName; } }

        public string CreatedBy { get { return _userName; } }

        public string UpdatedBy { get { return _userName; } }

        /// <summary>
        /// Computed on every read, so reads taken on each side of midnight return different dates;
        /// the time part is always stripped.
        /// </summary>
        public DateTime Create_Date
        {
            get { return WSDateTime.StripTimeComponent(DateTime.Now); }
        }

        public DateTime Update_Date
        {
            get { return WSDateTime.StripTimeComponent(DateTime.Now); }
        }
    }
}
