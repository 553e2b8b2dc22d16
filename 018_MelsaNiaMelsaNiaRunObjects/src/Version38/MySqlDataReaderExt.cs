using System.Data;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	static class MySqlDataReaderExt
	{
		/// <summary>
		/// A DBNull column gives an empty string, never null.
		/// </summary>
		public static string GetStringSafe(this IDataReader reader, int colIndex)
		{
			return GetStringSafe(reader, colIndex, string.Empty);
		}

		/// <summary>
		/// If the field contains a DBNull value, return defaultValue, otherwise, return the actual value of the field.
		/// </summary>
		/// <param name="colIndex">The column index of the field to find.</param>
		/// <param name="defaultValue">The defalult value to return.</param>
		/// <returns>The contents of the field or defaultValue if the contents are DBNull.</returns>
		public static string GetStringSafe(this IDataReader reader, int colIndex, string defaultValue)
		{
			if (!reader.IsDBNull(colIndex))
				return reader.GetString(colIndex);
			return defaultValue;
		}

		/// <summary>
		/// GetOrdinal fails if the column name is not in the result set. Only DBNull is turned into
		/// the default value.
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
