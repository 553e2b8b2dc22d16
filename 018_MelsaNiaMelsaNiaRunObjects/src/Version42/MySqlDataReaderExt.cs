namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// These helpers work on any IDataReader, not only MySQL ones.
    /// </summary>
    internal static class MySqlDataReaderExt
    {
        /// <summary>
        /// Same, as reader.GetString(colIndex) but using string.empty as Default Value if databaseField is DBNull.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public static string GetStringSafe(this IDataReader reader, int colIndex)
        {
            return reader.GetStringSafe(colIndex, string.Empty);
        }

        /// <summary>
        /// Same, as reader.GetString(colIndex) but using default string value if databaseField is DBNull.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="colIndex"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetStringSafe(this IDataReader reader, int colIndex, string defaultValue)
        {
            // A DBNull field returns the default. A non-string column still throws from GetString.
            return reader.IsDBNull(colIndex) ? defaultValue : reader.GetString(colIndex);
        }

        /// <summary>
        /// Same, as reader.GetString(reader.GetOrdinal(indexName)) but using string.empty as Default Value if databaseField is DBNull.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="indexName"></param>
        /// <returns></returns>
        public static string GetStringSafe(this IDataReader reader, string indexName)
        {
            // GetOrdinal throws when the column name does not exist, so the default only covers
            // null values.
            return reader.GetStringSafe(reader.GetOrdinal(indexName));
        }

        /// <summary>
        /// Same, as reader.GetString(reader.GetOrdinal(indexName)) but using default string value if databaseField is DBNull.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="indexName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetStringSafe(this IDataReader reader, string indexName, string defaultValue)
        {
            return reader.GetStringSafe(reader.GetOrdinal(indexName), defaultValue);
        }
    }
}
