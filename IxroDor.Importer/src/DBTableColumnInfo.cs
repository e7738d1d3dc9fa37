/*
 * Reads a table's column schema from INFORMATION_SCHEMA.COLUMNS when constructed and fills
 * ColumnsData with one DBColumn per column, sorted by column name. The constructor opens its own
 * connection, logs and rethrows any failure, and closes the reader and connection either way.
 */
using System;
using System.Data.SqlClient;

using WSCommon;

namespace IxroDor.Importer
{
    public class DBTableColumnInfo
    {
        public DBColumnsKeyed ColumnsData = new DBColumnsKeyed();

        public DBTableColumnInfo(string connectionString, string tableName)
        {
            string sqlText =
                  "SELECT COLUMN_NAME, DATA_TYPE, IS_NULLABLE, CHARACTER_MAXIMUM_LENGTH "
                + "FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @tableName ORDER BY COLUMN_NAME;";

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                SqlDataReader sqlReader = null;
                try
                {
                    // Get our command object
                    SqlCommand sqlCmd = new SqlCommand(sqlText, conn);
                    // A null table name is sent as DBNull, which matches no rows, so ColumnsData
                    // stays empty.
                    sqlCmd.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);

                    // Open connection
                    conn.Open();

                    // Execute, grab and set values.
                    sqlReader = sqlCmd.ExecuteReader();

                    while (sqlReader.Read())
                    {
                        // Fields are read by position in SELECT order; a NULL max length, as for
                        // non-character types, becomes an empty string through ToString.
                        ColumnsData.Add(new DBColumn(sqlReader[0].ToString(), tableName, sqlReader[1].ToString(), sqlReader[2].ToString(), 
                                                      sqlReader[3].ToString(), null));
                    }
				}
				catch (Exception Ex)
				{
					WSErrLog.ExceptionHandler(Ex);
					throw Ex;
				}
				finally
				{
					if (null != sqlReader)
					{
						sqlReader.Close();
					}
					conn.Close();
				}
            }
        }
    }
}
