/*
 * Extension methods on IDataReader that read a column as a string and return a default instead of
 * failing on DBNull; the default is an empty string unless one is given. The name-based overloads
 * resolve the column with GetOrdinal first, and an unknown name is not caught here.
 */
using System.Data;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    static class MySqlDataReaderExt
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
