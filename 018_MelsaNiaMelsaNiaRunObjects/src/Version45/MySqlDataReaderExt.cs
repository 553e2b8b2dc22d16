/*
 * Extension methods for IDataReader that read a string column by index or by name and give back a
 * default value in place of DBNull. Every overload ends up in the index-plus-default form.
 */
using System;
using System.Data;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    static class MySqlDataReaderExt
    {
        public static string GetStringSafe(this IDataReader reader, int colIndex)
        {
            // Without a given default, a DBNull column reads as an empty string.
            return GetStringSafe(reader, colIndex, String.Empty);
        }

        public static string GetStringSafe(this IDataReader reader, int colIndex, string defaultValue)
        {
            if (!reader.IsDBNull(colIndex))
                return reader.GetString(colIndex);
            else
                return defaultValue;
        }

        public static string GetStringSafe(this IDataReader reader, string indexName)
        {
            // GetOrdinal resolves the name first, so an unknown column fails there and does not
            // fall back to the default.
            return GetStringSafe(reader, reader.GetOrdinal(indexName));
        }

        public static string GetStringSafe(this IDataReader reader, string indexName, string defaultValue)
        {
            return GetStringSafe(reader, reader.GetOrdinal(indexName), defaultValue);
        }
    }
}
