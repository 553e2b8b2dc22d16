/*
 * Null-tolerant string reads for IDataReader rows: a DBNull column gives a default value instead
 * of a GetString call, and that default is an empty string unless the caller passes one.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    using System.Data;

    internal static class MySqlDataReaderExt
    {
        public static string GetStringSafe(this IDataReader reader, int colIndex)
        {
            return GetStringSafe(reader, colIndex, string.Empty);
        }

        public static string GetStringSafe(this IDataReader reader, int colIndex, string defaultValue)
        {
            if (!reader.IsDBNull(colIndex))
                return reader.GetString(colIndex);
            return defaultValue;
        }

        /// <summary>
        /// The column name is turned into an index with GetOrdinal, and the read then goes through
        /// the index overloads.
        /// </summary>
        public static string GetStringSafe(this IDataReader reader, string indexName)
        {
            return GetStringSafe(reader, reader.GetOrdinal(indexName));
        }

        public static string GetStringSafe(this IDataReader reader, string indexName, string defaultValue)
        {
            return GetStringSafe(reader, reader.GetOrdinal(indexName), defaultValue);
        }
    }
}
