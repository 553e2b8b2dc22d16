/*
 * Extension methods that read a string column, returning a default instead of failing on a
 * database NULL; the name-based overloads resolve the column with GetOrdinal and every overload
 * ends in the index-and-default form.
 */
using System.Data;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    static class MySqlDataReaderExt
    {
        /// <summary>
        /// Emulating MySqlDataReader.GetStringSafe that doesn't exist in 5.x.x drivers
        /// </summary>
        public static string GetStringSafe(this IDataReader reader, int colIndex)
        {
            // The default for NULL here is the empty string.
            return GetStringSafe(reader, colIndex, string.Empty);
        }

        public static string GetStringSafe(this IDataReader reader, int colIndex, string defaultValue)
        {
            return !reader.IsDBNull(colIndex) ? reader.GetString(colIndex) : defaultValue;
        }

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
