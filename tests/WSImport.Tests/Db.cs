/*
 * Gives the tests one way into the program's database: each query helper fetches the sign-in
 * details afresh through WSProcWrapper.GetLoginInfo, opens its own connection from their text form
 * and runs one SQL batch on it. Reset empties the contact, detail, keyword and UDF tables, rewinds
 * the ID counters and reseeds three dictionary keywords and three UDF definitions, so each test
 * starts from known IDs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using WSCommon;

namespace WSImport.Tests
{
    /// <summary>
    /// The database the program signs in to (IXRODOR_* settings, through the SQL Server stand-in),
    /// emptied and given the dictionary and UDF rows the tests use.
    /// </summary>
    static class Db
    {
        /// <summary>
        /// Built anew on every read; its ToString result is the connection string each helper below
        /// uses.
        /// </summary>
        public static LoginDataStruct Login
        {
            get
            {
                LoginDataStruct login = new LoginDataStruct();
                WSProcWrapper.GetLoginInfo(ref login);
                return login;
            }
        }

        public static void Reset()
        {
            // With the counters at 100 and 500, the next person added is 101 and the next company
            // 501. The tests read UDFs 1, 2 and 3 back from UDFSTRING, UDFDATE and UDFDECIMAL.
            Execute(@"DELETE FROM PERSONS; DELETE FROM COMPANY; DELETE FROM EMAILADDRESSES; DELETE FROM PHONENUMBERS;
                DELETE FROM CALLERIDLOOKUP; DELETE FROM UDFCONTROL; DELETE FROM UDFDATA; DELETE FROM RESTEXT; DELETE FROM PERKEY;
                DELETE FROM COMKEY; DELETE FROM KEYDICT; DELETE FROM DFLTWINRUN; DELETE FROM DFLTPERDATA; DELETE FROM DFLTCOMDATA;
                DELETE FROM DFLTKWUSAGE; UPDATE PERSONS_ID SET ID = 100; UPDATE COMPANY_ID SET ID = 500; UPDATE REPLIC_ID SET ID = 0;
                INSERT INTO KEYDICT (KW) VALUES ('JAVA'), ('SQL'), ('PAYROLL');
                INSERT INTO UDFCONTROL (ID, NAME, ENTITYTYPE, DATATYPE) VALUES (1, 'SHOE SIZE', '$PER$', 0), (2, 'HIRED', '$PER$', 1),
                    (3, 'REVENUE', '$COM$', 2)");
        }

        public static void Execute(string sql)
        {
            using (SqlConnection connection = new SqlConnection(Login.ToString()))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql)
        {
            using (SqlConnection connection = new SqlConnection(Login.ToString()))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        /// <summary>The rows of a query, each as its columns' text joined by "|".</summary>
        public static List<string> Rows(string sql)
        {
            List<string> rows = new List<string>();
            using (SqlConnection connection = new SqlConnection(Login.ToString()))
            {
                connection.Open();
                using (SqlDataReader reader = new SqlCommand(sql, connection).ExecuteReader())
                    while (reader.Read())
                    {
                        string[] values = new string[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = Convert.ToString(reader[i]);
                        rows.Add(string.Join("|", values));
                    }
            }
            return rows;
        }

        /// <summary>Writes a CSV file of the given lines into a new folder and returns its path.</summary>
        public static string CsvFile(params string[] lines)
        {
            // The GUID gives every call a fresh folder, so a skipped-rows file written beside the
            // input can't meet one from another test.
            string folder = Path.Combine(Path.GetTempPath(), "WSImport.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "people.csv");
            // Every line, the last included, ends with CRLF.
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
            return path;
        }
    }
}
