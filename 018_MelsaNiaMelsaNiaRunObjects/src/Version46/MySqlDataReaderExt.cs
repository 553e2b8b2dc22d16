using MySql.Data.MySqlClient;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    /// <summary>
    /// Extended methods
    /// </summary>
    static class MySqlDataReaderExt
    {
        /// <summary>
        /// Input value from column as string or string.Empty if it is NULL
        /// </summary>
        public static string GetStringSafe(this System.Data.IDataReader reader, int colIndex)
        {
            // A NULL value gives the empty string.
            return GetStringSafe(reader, colIndex, string.Empty);
        }

        /// <summary>
        /// Input value from column as string or result of defaultValue if it is NULL
        /// </summary>
        public static string GetStringSafe(this System.Data.IDataReader reader, int colIndex, string defaultValue)
        {
            // The NULL check must come first, because reading a NULL column as a string throws.
            if (!reader.IsDBNull(colIndex))
            {
                return reader.GetString(colIndex);
            }
            return defaultValue;
        }

        /// <summary>
        /// Input value from column as string or string.Empty if it is NULL
        /// </summary>
        public static string GetStringSafe(this System.Data.IDataReader reader, string indexName)
        {
            // An unknown column name makes GetOrdinal throw instead of returning the default.
            return GetStringSafe(reader, reader.GetOrdinal(indexName));
        }

        /// <summary>
        /// Input value from column as string or result of defaultValue if it is NULL
        /// </summary>
        public static string GetStringSafe(this System.Data.IDataReader reader, string indexName, string defaultValue)
        {
            return GetStringSafe(reader, reader.GetOrdinal(indexName), defaultValue);
        }
    }
}
