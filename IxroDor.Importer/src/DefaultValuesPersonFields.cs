/*
 * Supplies the default field values for a new person record. The constructor looks up category,
 * status, travel and relocate in DFLTPERDATA for the given staff rep. If that user has no row, it
 * tries the "SYSADM" row, and if that fails too it keeps the built-in values. The user name fills
 * the staff and audit fields, and each date is taken from the clock on every read.
 * SetHomePrimaryBasedOnPersonsCategory turns a category code into a home-primary flag.
 */
using System;
using System.Data.SqlClient;
using WSCommon;

namespace IxroDor.Importer
{
    class DefaultValuesPersonFields
    {
        /// <summary>
        /// These initial values are used only when neither the user nor "SYSADM" has a DFLTPERDATA
        /// row.
        /// </summary>
        private string _status = "Active";
        private string _relocate = "Yes";
        private int _category = 1;
        private double _travel = 0;
        /// <summary>
        /// None of the fields from here to _contactOk is ever assigned, so each of their properties
        /// returns 0.
        /// </summary>
        private int _req_Salary;
        private int _start_Sal;
        private int _end_Sal;
        private int _stdBillRate;
        private int _stdPayRate;
        private int _curBillRate;
        private int _curPayRate;
        private int _overTimeAfter;
        private int _overTimeRate;
        private int _curGrossMargin;
        private int _stdGrossMargin;
        private int _homePrimary;
        private int _overTimeExempt;
        private int _verified;
        private int _contactOk;
        private string _userName = string.Empty;

        public int Req_Salary
        {
            get { return _req_Salary; }
        }
        public int Start_Sal
        {
            get { return _start_Sal; }
        }
        public int End_Sal
        {
            get { return _end_Sal; }
        }
        public int StdBillRate
        {
            get { return _stdBillRate; }
        }
        public int StdPayRate
        {
            get { return _stdPayRate; }
        }
        public int CurBillRate
        {
            get { return _curBillRate; }
        }
        public int CurPayRate
        {
            get { return _curPayRate; }
        }
        public int OverTimeAfter
        {
            get { return _overTimeAfter; }
        }
        public int OverTimeRate
        {
            get { return _overTimeRate; }
        }
        public int CurGrossMargin
        {
            get { return _curGrossMargin; }
        }
        public int StdGrossMargin
        {
            get { return _stdGrossMargin; }
        }
        public int ContactOk
        {
            get { return _contactOk; }
        }
        public int Verified
        {
            get { return _verified; }
        }
        public int OverTimeExempt
        {
            get { return _overTimeExempt; }
        }
        public int HomePrimary
        {
            get { return _homePrimary; }
        }
        public string Status
        {
            get { return _status; }
        }
        public string Relocate
        {
            get { return _relocate; }
        }
        public double Travel
        {
            get { return _travel; }
        }
        public int Category
        {
            get { return _category; }
        }
        /// <summary>
        /// Staff_Next, Staff_Rep, CreatedBy and UpdatedBy all return the same user name that was
        /// passed to the constructor.
        /// </summary>
        public string Staff_Next
        {
            get { return _userName; }
        }
        public string Staff_Rep
        {
            get { return _userName; }
        }
        public string CreatedBy
        {
            get { return _userName; }
        }
        public string UpdatedBy
        {
            get { return _userName; }
        }
        public DateTime Update_Date
        {
            // The value is computed on each read and not stored, so reads on either side of
            // midnight give different dates.
            get { return WSDateTime.StripTimeComponent(DateTime.Now); }
        }
        public DateTime Create_Date
        {
            get { return WSDateTime.StripTimeComponent(DateTime.Now); }
        }

        /// <summary>
        /// The loop runs at most twice: first with the given user name, then with "SYSADM". The
        /// first row found overwrites the four defaults and ends the loop.
        /// </summary>
        public DefaultValuesPersonFields(string connectionString, string userName)
        {
            _userName = userName;
            string checkUserName = userName;
            SqlDataReader reader = null;
            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                try
                {
                    sqlConnection.Open();
                    for (int count = 1; count <= 2; count++)
                    {
                        string strStatement = "SELECT CATEGORY, PERSTAT, TRAVEL, RELOCATE FROM DFLTPERDATA WHERE STAFF_REP = @staffRep";
                        SqlCommand cmd = new SqlCommand(strStatement, sqlConnection);
                        // A null user name is sent as an empty string, so the first lookup still
                        // runs.
                        cmd.Parameters.AddWithValue("@staffRep", checkUserName ?? string.Empty);
                        reader = cmd.ExecuteReader();
                        if (reader.Read())
                        {
                            // Only the first row is read. A DBNull or unconvertible value makes
                            // Convert throw, which sends control to the catch block.
                            _category = Convert.ToInt32(reader[0]);
                            _status = reader[1].ToString();
                            _travel = Convert.ToDouble(reader[2]);
                            _relocate = reader[3].ToString();
                            break;
                        }
                        else
                        {
                            // The reader must be closed before the next ExecuteReader on the same
                            // connection, because ADO.NET allows only one open reader per
                            // connection unless multiple active result sets are enabled.
                            if (reader != null)
                            {
                                reader.Close();
                            }

                            // If the "SYSADM" lookup also finds nothing, the loop stops and the
                            // built-in defaults stay in place.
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
                    
                }
                catch(Exception ex)
                {
                    // The exception is logged and then rethrown, so the constructor fails rather
                    // than returning an object with only partly loaded data.
                    WSErrLog.ExceptionHandler(ex);
                    throw ex;
                }
                finally
                {
                    // This closes a reader left open by the break after a successful Read, or by
                    // an exception.
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (sqlConnection != null)
                    {
                        sqlConnection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Categories "2", "3", "4" and "6" give "1", while "1" and "5" give "0". Any other
        /// non-empty string returns _homePrimary, which is never set, so for example "7" gives "0".
        /// A null or empty category returns null.
        /// </summary>
        public string SetHomePrimaryBasedOnPersonsCategory(string category)
        {
            if (!String.IsNullOrEmpty(category))
            {
                if (category == "1")
                {
                    return "0";
                }

                if (category == "2")
                {
                    return "1";
                }

                if (category == "3")
                {
                    return "1";
                }

                if (category == "4")
                {
                    return "1";
                }

                if (category == "5")
                {
                    return "0";
                }

                if (category == "6")
                {
                    return "1";
                }
                return _homePrimary.ToString();
            }
            return null;
        }
    }
}
