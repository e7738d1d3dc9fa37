/*
 * Loads keyword-usage defaults from the DFLTKWUSAGE table once, in the constructor, and exposes
 * them as read-write properties. These cover the usage value, the skill range and default, the
 * years range and default, and the hits default. Field initializers give the values that stay in
 * place when the table returns no row, and only the first row is read. Any database or conversion
 * failure is logged and rethrown, so construction fails instead of yielding a half-loaded object.
 */
using System;
using System.Data.SqlClient;

using WSCommon;

namespace IxroDor.Importer
{
    /** <summary>
     * 
     * DefaultValuesKeyWordUsage Class
     * 
     * This class encapsulates some routines to set and get defaults pertaining to
     * how keywords attach to WS records
     * 
     * </summary> */
    public class DefaultValuesKeyWordUsage
    {
        #region Private Members

        /// <summary>
        /// _kwUsage, _skillMin and _hitsDfltAssign have no initializer and start at 0 unless the
        /// table supplies values.
        /// </summary>
        private int _kwUsage;
        private int _skillMin;
        /// <summary>
        /// These initial values apply only when the query returns no row: skill 0 to 10 with 5
        /// assigned, years 1 to 99 with 1 assigned.
        /// </summary>
        private int _skillMax = 10;
        private int _skillDfltAssign = 5;
        private int _yearsMin = 1;
        private int _yearsMax = 99;
        private int _yearsDfltAssign = 1;
        private int _hitsDfltAssign;

        #endregion

        #region Public Properties

        public int KWUsage
        {
            get { return _kwUsage; }
            set { _kwUsage = value; }
        }
        public int SkillMin
        {
            get { return _skillMin; }
            set { _skillMin = value; }
        }
        public int SkillMax
        {
            get { return _skillMax; }
            set { _skillMax = value; }
        }
        public int SkillDfltAssign
        {
            get { return _skillDfltAssign; }
            set { _skillDfltAssign = value; }
        }
        public int YearsMin
        {
            get { return _yearsMin; }
            set { _yearsMin = value; }
        }
        public int YearsMax
        {
            get { return _yearsMax; }
            set { _yearsMax = value; }
        }
        public int YearsDfltAssign
        {
            get { return _yearsDfltAssign; }
            set { _yearsDfltAssign = value; }
        }
        public int HitsDfltAssign
        {
            get { return _hitsDfltAssign; }
            set { _hitsDfltAssign = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the query synchronously, so a bad connection string or a missing table makes this
        /// constructor throw after logging.
        /// </summary>
        public DefaultValuesKeyWordUsage(string connectionString)
        {
            LoadDefaults(connectionString);
        }

        #endregion

        //---------------------------------------------------------------------

        #region Private Helper Methods

        private void LoadDefaults(string connectionString)
        {
            // With no WHERE or ORDER BY, a table holding several rows gives whichever row the
            // server returns first.
            string sqlText = 
                "SELECT KW_USAGE, KW_SKILLMIN, KW_SKILLMAX, KW_SKILLDFLTASSIGN, KW_YEARSMIN, KW_YEARSMAX, KW_YEARSDFLTASSIGN, " +
                "KW_HITSDFLTASSIGN FROM DFLTKWUSAGE";
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                SqlDataReader sqlReader = null;
                try
                {
                    // Get our command object.
                    SqlCommand sqlCmd = new SqlCommand(sqlText, conn);

                    // Open connection
                    conn.Open();

                    // Execute, get and set values.
                    sqlReader = sqlCmd.ExecuteReader();

                    // Advance the reader and get DB Values...
                    if (sqlReader.Read())
                    {
                        // Columns are read by position, so this order must match the SELECT list;
                        // a NULL column makes Convert.ToInt32 throw InvalidCastException, which is
                        // logged and rethrown.
                        _kwUsage = Convert.ToInt32(sqlReader[0]);
                        _skillMin = Convert.ToInt32(sqlReader[1]);
                        _skillMax = Convert.ToInt32(sqlReader[2]);
                        _skillDfltAssign = Convert.ToInt32(sqlReader[3]);
                        _yearsMin = Convert.ToInt32(sqlReader[4]);
                        _yearsMax = Convert.ToInt32(sqlReader[5]);
                        _yearsDfltAssign = Convert.ToInt32(sqlReader[6]);
                        _hitsDfltAssign = Convert.ToInt32(sqlReader[7]);
                    }
                }
                catch (Exception Ex)
                {
                    WSErrLog.ExceptionHandler(Ex);
                    throw Ex;
                }
                finally
                {
                    // The reader is still null if Open or ExecuteReader failed, so it is closed
                    // only when it was created.
                    if (null != sqlReader)
                    {
                        sqlReader.Close();
                    }
                    conn.Close();
                }
            }
        }
        #endregion
    }
}// Namespace
