/*
 * Reads every row of UDFCONTROL into items when constructed and looks definitions up by name. The
 * constructor opens its own connection, reads twenty columns by position, and assigns only
 * non-null values, so a DBNull column leaves the UDFDefinition field at its default. Errors are
 * logged and rethrown, and the reader and connection are closed in every case.
 * GetKeyForUDFFieldName returns a position in items, not the definition's ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxroDor.Importer
{
	/// <summary>
    /// Class that holds the set of UDF definitions.
    /// </summary>
    class UDFDefinitions
    {
        /// <summary>
        /// Filled in the order the query returns rows; the positions returned by
        /// GetKeyForUDFFieldName index into this collection.
        /// </summary>
        public UDFDefinitionItemsKeyed items = new UDFDefinitionItemsKeyed();

        /// <summary>
        /// Populate list of user defined fields.
        /// </summary>
        public UDFDefinitions(string connectionString)
        {
            // The column order here must match the ordinal indexes 0 to 19 used by the reader
            // calls below; adding or moving a column shifts every index.
            string sql = "SELECT ID, NAME, ENTITYTYPE, CATEGORY, UDFDESC, REQUIRED, DISPLAYORDER, DATATYPE, LOVTABLE, LOVSYSADMONLY, "
                       + "LOVREQUIRED, DECPRECISION, DATAFORMAT, DATEDFLTUSESYSDATE, DEFAULTVALUE, DEFAULTFLOAT, DEFAULTDECIMAL, "
                       + "DEFAULTDATE, FIELDPICTURE, CREATED FROM UDFCONTROL";
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                SqlDataReader reader = null;
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    conn.Open();
                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        UDFDefinition item = new UDFDefinition();

                        // The ID is read as decimal and floored before conversion, so 42.9 becomes
                        // 42. Convert.ToInt32 throws OverflowException when the value is beyond
                        // the int range.
                        if (!reader.IsDBNull(0)) { item.ID = Convert.ToInt32(decimal.Floor(reader.GetDecimal(0))); }
                        if (!reader.IsDBNull(1)) { item.Name = reader.GetString(1); }
                        if (!reader.IsDBNull(2)) { item.EntityType = reader.GetString(2); }
                        // The typed getters such as GetInt32 and GetString require the column's
                        // actual type to match and throw InvalidCastException otherwise. Column 15
                        // goes through Convert.ToSingle, which accepts any convertible numeric
                        // type.
                        if (!reader.IsDBNull(3)) { item.Category = reader.GetInt32(3); }
                        if (!reader.IsDBNull(4)) { item.UDFDesc = reader.GetString(4); }
                        if (!reader.IsDBNull(5)) { item.Required = reader.GetInt32(5); }
                        if (!reader.IsDBNull(6)) { item.DisplayOrder = reader.GetInt32(6); }
                        if (!reader.IsDBNull(7)) { item.DataType = reader.GetInt32(7); }
                        if (!reader.IsDBNull(8)) { item.LOVTable = reader.GetInt32(8); }
                        if (!reader.IsDBNull(9)) { item.LOVSysadmOnly = reader.GetInt32(9); }
                        if (!reader.IsDBNull(10)) { item.LOVRequired = reader.GetInt32(10); }
                        if (!reader.IsDBNull(11)) { item.DecPrecision = reader.GetInt32(11); }
                        if (!reader.IsDBNull(12)) { item.DataFormat = reader.GetInt32(12); }
                        if (!reader.IsDBNull(13)) { item.DateDfltUseSysdate = reader.GetInt32(13); }
                        if (!reader.IsDBNull(14)) { item.DefaultValue = reader.GetString(14); }
                        if (!reader.IsDBNull(15)) { item.DefaultFloat = Convert.ToSingle(reader.GetValue(15)); }
                        if (!reader.IsDBNull(16)) { item.DefaultDecimal = reader.GetDecimal(16); }
                        if (!reader.IsDBNull(17)) { item.DefaultDate = reader.GetDateTime(17); }
                        if (!reader.IsDBNull(18)) { item.FieldPicture = reader.GetString(18); }
                        if (!reader.IsDBNull(19)) { item.Created = reader.GetDateTime(19); }

                        items.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    WSCommon.WSErrLog.ExceptionHandler(ex);
                    throw ex;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// A linear, case-insensitive search using the current culture that returns the index of
        /// the first match, so "region" finds "Region". It returns -1 when nothing matches or items
        /// is empty. A null keyName matches the first definition whose Name is null.
        /// </summary>
        public int GetKeyForUDFFieldName(string keyName)
        {
            for (int loop = 0; loop < items.Count; loop++)
            {
                if (string.Compare(items[loop].Name, keyName, true) == 0)
                {
                    return loop;
                }
            }

            return -1;
        }
    }
}
