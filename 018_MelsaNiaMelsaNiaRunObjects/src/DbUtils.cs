/*
 * Wraps single-value UPDATE and SELECT statements against an already opened MySqlConnection and
 * reports failure as a return value instead of an exception. Table, column and WHERE-column names
 * are pasted into the SQL text with string.Format, while string values travel as MySqlParameter
 * objects. All update overloads funnel into updateField and both read overloads into readField.
 * Both log the SQL at debug level before running it, log any exception as an error, then return
 * false or null, so callers must check the result.
 */
using MySql.Data.MySqlClient;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class DbUtils
    {
        internal static bool UpdateField(MySqlConnection dbConnection, string tableName, string fieldName, int newValue)
        {
            // The WHERE clause is fixed to kdUpdateConf.id = 1 whatever tableName is, and newValue
            // is formatted straight into the text as an integer, so no parameters are bound.
            return UpdateField(dbConnection, string.Format("UPDATE {0} SET {1} = {2} WHERE kdUpdateConf.id = 1", tableName, fieldName, newValue));
        }

        internal static bool UpdateField(MySqlConnection dbConnection, string tableName, string fieldName, int newValue, string clauseField, string clauseValue)
        {
            // A null clauseValue is bound as an empty string, so the statement matches rows whose
            // column equals '' rather than failing on a null parameter.
            return updateField(dbConnection, string.Format("UPDATE {0} SET {1} = {2} WHERE {3} = @clauseValue", tableName, fieldName, newValue, clauseField),
                new MySqlParameter("@clauseValue", clauseValue ?? string.Empty));
        }

        internal static bool UpdateField(MySqlConnection dbConnection, string tableName, string fieldName, string newValue, string clauseField, string clauseValue)
        {
            return updateField(dbConnection, string.Format("UPDATE {0} SET {1} = @newValue WHERE {2} = @clauseValue", tableName, fieldName, clauseField),
                new MySqlParameter("@newValue", newValue ?? string.Empty),
                new MySqlParameter("@clauseValue", clauseValue ?? string.Empty));
        }

        /// <summary>
        /// Runs caller-built SQL as is, with no parameters, and gets the same logging and exception
        /// handling as the other overloads.
        /// </summary>
        internal static bool UpdateField(MySqlConnection dbConnection, string sqlQuery)
        {
            return updateField(dbConnection, sqlQuery);
        }

        /// <summary>
        /// Success means only that ExecuteNonQuery did not throw. The affected-row count is logged
        /// but dropped, so an UPDATE that matched zero rows still returns true.
        /// </summary>
        private static bool updateField(MySqlConnection dbConnection, string sqlQuery, params MySqlParameter[] parameters)
        {
            try
            {
                var command = dbConnection.CreateCommand();
                command.CommandText = sqlQuery;
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                }
                ExecuteNonQueryAndLog(command);
                return true;
            }
            catch (System.Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update field. Exception: {0}", ex.ToString());
                return false;
            }
        }

        internal static string ReadField(MySqlConnection dbConnection, string tableName, string fieldName)
        {
            // There is no WHERE clause, so when the table holds several rows the value comes from
            // whichever row the server returns first.
            return readField(dbConnection, string.Format("SELECT {0} FROM {1}", fieldName, tableName), fieldName);
        }

        internal static string ReadField(MySqlConnection dbConnection, string tableName, string fieldName, string clauseField, string clauseValue)
        {
            return readField(dbConnection, string.Format("SELECT {0} FROM {1} WHERE {2} = @clauseValue", fieldName, tableName, clauseField), fieldName,
                new MySqlParameter("@clauseValue", clauseValue ?? string.Empty));
        }

        /// <summary>
        /// Returns the named column of the first row only, because the loop breaks after one Read.
        /// It returns null when there are no rows, which is logged as a warning, or when anything
        /// throws. A SQL NULL yields an empty string, since DBNull.ToString() returns "", so
        /// callers cannot tell it apart from an empty value by the result alone.
        /// </summary>
        private static string readField(MySqlConnection dbConnection, string commandText, string fieldName, params MySqlParameter[] parameters)
        {
            string res = null;
            try
            {
                var command_reader_2 = dbConnection.CreateCommand();
                command_reader_2.CommandText = commandText;
                foreach (var parameter in parameters)
                {
                    command_reader_2.Parameters.Add(parameter);
                }
                Program.Log.DebugFormat("SQL: {0}", command_reader_2.CommandText);
                using (var reader = command_reader_2.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        res = reader[fieldName].ToString();
                        break;
                    }
                    if (res == null)
                    {
                        Program.Log.Warn("Nothing to read.");
                    }
                }
            }
            catch (System.Exception ex)
            {
                Program.Log.ErrorFormat("Failed to read field. Exception: {0}", ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// Extension used by updateField that logs the SQL text before running it and the
        /// affected-row count after, and hands that count back to the caller.
        /// </summary>
        internal static int ExecuteNonQueryAndLog(this MySqlCommand command)
        {
            Program.Log.DebugFormat("SQL: {0}", command.CommandText);
            var res = command.ExecuteNonQuery();
            Program.Log.DebugFormat("SQL QUERY RESULT: {0}", res);
            return res;
        }
    }
}
