using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using WSCommon;

namespace IxroDor.Importer
{
    /** <summary>
     * 
     * Sql Helpers Class
     * 
     * This class is used to give access to methods that help encapsulate common sql
     * code to aide with database access
     * 
     * </summary> */
    class SqlHandling
    {
        /** <summary>
         * Method: IsSqlServerDataTypeNumeric
         * 		
         * This method evaluates whether a given SQL server data type is a numeric type.
         * This is useful during insert statement processing, particularly relative to strings
         * where we won't accept an empty string for ints, floats, etc.
         * 
         * Note: this method evaluates only for the specific data types used by IxroDor
         * 
         * </summary> */
        public static bool IsSqlServerDataTypeNumeric(string dataType)
        {
            // Matching is case-insensitive because the type name is upper-cased first; a null type
            // name throws here.
            switch (dataType.ToUpper())
            {
                case "BIGINT":
                case "DECIMAL":
                case "FLOAT":
                case "INT":
                case "REAL":
                    return true;
                default:
                    return false;
            }
        }

        /** <summary>
         * Method: IsSqlServerDataTypeString
         * 		
         * This method evaluates whether a given SQL server data type is a string type.
         * This is useful during insert statement processing, particularly relative to strings
         * where we won't accept an empty string for ints, floats, etc.
         * 
         * Note: this method evaluates only for the specific data types used by IxroDor
         * 
         * </summary> */
        public static bool IsSqlServerDataTypeString(string dataType)
        {
            // Upper-cased before matching, so "varchar" and "VARCHAR" are treated alike; NVARCHAR
            // and NCHAR are not in this list and count as non-string.
            switch (dataType.ToUpper())
            {
                case "CHAR":
                case "TEXT":
                case "VARCHAR":
                    return true;
                default:
                    return false;
            }
        }

        /** <summary>
         * Method: IsSqlServerDataTypeDateTime
         * 		
         * This method evaluates whether a given SQL server data type is a datetime type.
         * This is useful during insert statement processing, particularly for converting
         * dates to insert into the database.
         * 
         * Note: this method evaluates only for the specific data types used by IxroDor
         * 
         * </summary> */
        public static bool IsSqlServerDataTypeDateTime(string dataType)
        {
            // Only plain DATETIME is recognised; other date types fall through to false.
            switch (dataType.ToUpper())
            {
                case "DATETIME":
                    return true;
                default:
                    return false;
            }
        }

        /** <summary>
         * Returns a possibly modified string based on the data type of the
         * parameter in question.
         *
         * </summary> */
        public static object GetNormalizedParameterValue(DBColumn item, string input)
        {
            // Every exception is rethrown with "throw Ex", which resets its stack trace to this
            // method.
            try
            {
                // Guard cond...
                if (item == null)
                {
                    throw new Exception("Null column item passed to GetNormalizedParameterValue()");
                }

                // What datatype are we dealing with...
                if (SqlHandling.IsSqlServerDataTypeString(item.DataType))
                {
                    // Null stays null and empty stays empty; only non-empty strings go through the
                    // quote stripping below.
                    if (input == null)
                    {
                        return null;
                    }
                    else if (input == string.Empty)
                    {
                        return string.Empty;
                    }

                    // Create a string buffer and manipulate the contents...
                    StringBuilder sb = new StringBuilder(input.Length + 16);
                    sb.Append(input);

                    // Strip out quotes (not preserving embedded quotes)...
                    if (sb[0] == '\"')
                    {
                        sb.Remove(0, 1);
                        // A value that was just a quote becomes DBNull rather than an empty
                        // string.
                        if (0 >= sb.Length)
                        {
                            return DBNull.Value;
                        }
                        else
                        {
                            if (sb[sb.Length - 1] == '\"')
                            {
                                sb.Remove(sb.Length - 1, 1);
                                // A value made only of two quotes also becomes DBNull.
                                if (0 >= sb.Length)
                                {
                                    return DBNull.Value;
                                }
                            }
                        }
                    }
                    // Strip out blanks...
                    WSString.StripLeadingWhiteSpace(ref sb);

                    // Max-length checking...
                    if (sb.Length > item.CharMaxLen)
                    {
                        sb.Remove(item.CharMaxLen, sb.Length - item.CharMaxLen);
                    }
                    return sb.ToString();
                }
                else
                {
                    // Non-string types are passed back unchanged, including empty strings.
                    return input;
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Turns a null reference into DBNull.Value, because ADO.NET parameters need DBNull to send
        /// SQL NULL.
        /// </summary>
        public static object CheckAndHandleDBNulls(object input)
        {
            return ((null == input) ? DBNull.Value : input);
        }
        /** <summary>
         * Method: AppendParamToSqlInsertCommand
         * 		
         * This method is used to help make insert statements simpler to work with.  This helper
         * method allows you to handle the weirdnesses of sql server with just one calling statement.
         * 
         * </summary> */
        public static void AppendParamToSqlInsertCommand(SqlCommand cmd, StringBuilder columns, StringBuilder parms, 
            string name, object val)
        {
            try
            {
                // A null value is sent as DBNull because AddWithValue with null would leave the
                // parameter without a value.
                if (null == val)
                {
                    cmd.Parameters.AddWithValue("@" + name, DBNull.Value);
                }
                else
                {
                    // NOTES is the only column bound as an explicit NChar parameter; every other
                    // column gets its type inferred by AddWithValue.
                    if (name == "NOTES")
                    {
                        // Need this for embedded quotes and other REALLY goofy characters to split...
                        SqlParameter param = new SqlParameter("@" + name, SqlDbType.NChar);
                        param.Value = val;
                        cmd.Parameters.Add(param);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@" + name, val);
                    }
                }
                // The comma separator goes before every name except the first, so columns and
                // parms stay in the same order for "INSERT ... (columns) VALUES (parms)".
                if (columns.Length > 0)
                {
                    parms.AppendFormat(",@{0}", name);
                    columns.AppendFormat(",{0}", name);
                }
                else
                {
                    parms.AppendFormat("@{0}", name);
                    columns.AppendFormat("{0}", name);
                }
            }
            catch (Exception Ex)
            {
                WSErrLog.ExceptionHandler(Ex);
                throw Ex;
            }
        }

        /// <summary>
        /// Returns -1 when an argument is empty. Otherwise it increments the single counter row in
        /// IDTableName and returns the new value.
        /// </summary>
        public static int GetNewDBEntityID(string connString, string IDTableName)
        {
            if (string.IsNullOrEmpty(IDTableName))
            {
                return -1;
            }
            if (string.IsNullOrEmpty(connString))
            {
                return -1;
            }
            int id = 0;
            // The UPDATE runs before the SELECT in the same transaction, which holds the counter
            // row until the commit, so the value returned has already been claimed by this caller
            // alone. The table name is concatenated into the SQL, so it must come from code, not
            // from input.
            string workString = "UPDATE " + IDTableName + " SET ID = ID + 1;\n\nSELECT ID FROM " + IDTableName;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                try
                {
                    SqlCommand sqlCmd = new SqlCommand(workString, conn);
                    conn.Open();
                    sqlCmd.Transaction = conn.BeginTransaction();
                    // The cast assumes the ID column is an int; a missing row gives null and the
                    // cast throws.
                    id = (int) sqlCmd.ExecuteScalar();
                    sqlCmd.Transaction.Commit();
                }
                catch (Exception Ex)
                {
                    WSErrLog.ExceptionHandler(Ex);
                    throw Ex;
                }
                finally
                {
                    if (null != conn)
                    {
                        conn.Close();
                    }
                }
            }
            return id;
        }
        /// <summary>
        /// Returns -1 for empty arguments and for any error. Errors are logged, not thrown, so -1
        /// cannot tell a failure from an invalid call.
        /// </summary>
        public static int SelectCountFromTable(string table, string where, string connString)
        {
            SqlConnection conn = null;

            if (string.IsNullOrEmpty(table))
            {
                return -1;
            }
            if (string.IsNullOrEmpty(connString))
            {
                return -1;
            }

            int count = -1;
            // Form our complete statement...
            string cmdStr = null;

            try
            {
                if (null == where ||
                    where == string.Empty)
                {
                    cmdStr = "SELECT COUNT(*) FROM " + table;
                }
                else
                {
                    where = where.TrimStart(null);
                    // These checks let the caller pass the filter with or without its own WHERE
                    // keyword. Because of the TrimStart above, only the six-character test can
                    // match.
                    string firstSix = where.Length >= 6 ? where.Substring(0, 6).ToUpper() : string.Empty;
                    string firstSeven = where.Length >= 7 ? where.Substring(0, 7).ToUpper() : string.Empty;
                    if (firstSix == "WHERE " || firstSeven == " WHERE ")
                    {
                        cmdStr = "SELECT COUNT(*) FROM " + table + " " + where;
                    }
                    else
                    {
                        // A bare condition such as "ACTIVE = 1" is prefixed with " WHERE ".
                        cmdStr = "SELECT COUNT(*) FROM " + table + " WHERE " + where;
                    }
                }
                using (conn = new SqlConnection(connString))
                {
                    // Create and init the C# SQL command object with our desired SQL...
                    SqlCommand sqlCmd = new SqlCommand(cmdStr, conn);
                    conn.Open();
                    count = (int)sqlCmd.ExecuteScalar();
                }
                return count;
            }
            catch (Exception Ex)
            {
                WSErrLog.ExceptionHandler(Ex);
                return -1;
            }
            finally
            {
                if (null != conn)
                {
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Returns 0 when the name is empty or no company matches. When names are duplicated, ORDER
        /// BY ID DESC makes the highest ID win.
        /// </summary>
        public static int LookupCompanyIDByCompanyName(string connString, string comName)
        {
            int compID = 0;

            if (!string.IsNullOrEmpty(comName))
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    try
                    {
                        // initialize a new SqlCommand object
                        SqlCommand sqlCmd = new SqlCommand();
                        sqlCmd.CommandText = "SELECT ID FROM COMPANY WHERE NAME = @comName ORDER BY ID DESC";
                        SqlParameter sqlParam = new SqlParameter();

                        // Normalize parameters...
                        sqlParam.ParameterName = "@comName";
                        sqlParam.Direction = ParameterDirection.Input;
                        sqlParam.SqlDbType = SqlDbType.VarChar;
                        sqlParam.Value = comName;

                        sqlCmd.Connection = conn;
                        sqlCmd.CommandType = CommandType.Text;
                        // The 10-second timeout keeps a slow lookup from blocking the import for
                        // long.
                        sqlCmd.CommandTimeout = 10;
                        sqlCmd.Parameters.Add(sqlParam);

                        // open the connection
                        conn.Open();

                        // execute the query
                        Object executeResult = sqlCmd.ExecuteScalar();

                        // assign the compID
                        if (null == executeResult)
                        {
                            compID = 0;
                        }
                        else
                        {
                            compID = Convert.ToInt32(executeResult);
                        }
                    }
                    catch (Exception Ex)
                    {
                        WSErrLog.ExceptionHandler(Ex);
                        throw Ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            return compID;
        }

        /// <summary>
        /// Looks up the user's own row first, then falls back to the SYSADM row. Returns an empty
        /// string when the arguments are empty or neither row exists.
        /// </summary>
        public static string LookupWSSetting(string connString, string UserName, string KeyName)
        {
            if (string.IsNullOrEmpty(connString))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(KeyName))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(UserName))
            {
                return string.Empty;
            }

            // Init with a default of "not found"
            string retVal = string.Empty;

            // Cache for record retrieved...
            string tmpUserName = UserName;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                try
                {
                    conn.Open();
                    // The second pass repeats the query when the user is already SYSADM, which is
                    // harmless.
                    for (int j = 1; j <= 2; j++)
                    {
                        string selCmd =
                            "SELECT STRINGVALUE FROM WSSETTINGS WHERE KEYNAME = @keyName AND USERNAME = @userName";
                        SqlCommand cmd = new SqlCommand(selCmd, conn);
                        cmd.Parameters.AddWithValue("@keyName", KeyName);
                        cmd.Parameters.AddWithValue("@userName", tmpUserName);
                        Object qResult = cmd.ExecuteScalar();
                        if (null != qResult)
                        {
                            retVal = qResult.ToString();
                            break;
                        }
                        // Next iteration try the site rep...
                        tmpUserName = "SYSADM";
                    }
                }
                catch (Exception Ex)
                {
                    WSErrLog.ExceptionHandler(Ex);
                    throw Ex;
                }
                finally
                {
                    conn.Close();
                }
                return retVal;
            }
        }
        /// <summary>
        /// Reads FieldName from TableName for the user's STAFF_REP row, falling back to SYSADM.
        /// Both names are formatted into the SQL, so only code-supplied identifiers belong here.
        /// </summary>
        public static string LookupDFLTTableSetting(string connString, string TableName, string FieldName, string UserName)
        {
            if (string.IsNullOrEmpty(connString))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(TableName))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(FieldName))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(UserName))
            {
                return string.Empty;
            }

            // Init with a default of "not found"
            string retVal = string.Empty;

            // Cache for record retrieved...
            string tmpUserName = UserName;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                try
                {
                    conn.Open();
                    for (int j = 1; j <= 2; j++)
                    {
                        string selCmd =
                            string.Format("SELECT {0} FROM {1} WHERE STAFF_REP = @staffRep", FieldName, TableName);
                        SqlCommand cmd = new SqlCommand(selCmd, conn);
                        cmd.Parameters.AddWithValue("@staffRep", tmpUserName);
                        Object qResult = cmd.ExecuteScalar();
                        if (null != qResult)
                        {
                            retVal = qResult.ToString();
                            break;
                        }
                        // Stops after one pass when the caller is already SYSADM.
                        if (tmpUserName == "SYSADM")
                        {
                            break;
                        }
                        // Next iteration try the site rep...
                        tmpUserName = "SYSADM";
                    }
                }
                catch (Exception Ex)
                {
                    WSErrLog.ExceptionHandler(Ex);
                    throw Ex;
                }
                finally
                {
                    if (null != conn)
                    {
                        conn.Close();
                    }
                }
                return retVal;
            }
        }
    }
}// Namespace
