/*
 * Extension methods on IDataReader that read a string column and return a default when it is a
 * database NULL. The name overloads resolve the ordinal with GetOrdinal and delegate to the index
 * overloads. The default is an empty string unless one is supplied.
 */
using System.Data;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    static class MySqlDataReaderExt
    {
        public static string GetStringSafe(this IDataReader reader, int colIndex)
        {
            return GetStringSafe(reader, colIndex, string.Empty);
        }

        public static string GetStringSafe(this IDataReader reader, int colIndex, string defaultValue)
        {
            return reader.IsDBNull(colIndex) ? defaultValue : reader.GetString(colIndex);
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
