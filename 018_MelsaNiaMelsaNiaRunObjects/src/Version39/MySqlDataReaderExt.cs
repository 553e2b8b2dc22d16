using System;
using System.Data;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	/// <summary>
	/// These helpers treat only DBNull specially. Other read errors still surface from the reader.
	/// </summary>
	internal static class MySqlDataReaderExt
	{
		/// <summary>
		///     безопасно получить строковое поле
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="colIndex"></param>
		/// <returns>строка или string.Empty (в случае null) </returns>
		public static String GetStringSafe(this IDataReader reader, Int32 colIndex)
		{
			// DBNull becomes string.Empty.
			return GetStringSafe(reader, colIndex, String.Empty);
		}

		/// <summary>
		///     безопасно получить строковое поле
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="colIndex"></param>
		/// <param name="defaultValue"></param>
		/// <returns>строка или defauleValue (в случае null)</returns>
		public static String GetStringSafe(this IDataReader reader, Int32 colIndex, String defaultValue)
		{
			// IsDBNull is checked first, so a null column never reaches GetString.
			if (!reader.IsDBNull(colIndex))
				return reader.GetString(colIndex);
			return defaultValue;
		}

		/// <summary>
		///     безопасно получить строковое поле
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="indexName"></param>
		/// <returns>строка или string.Empty (в случае null)</returns>
		public static String GetStringSafe(this IDataReader reader, String indexName)
		{
			// GetOrdinal runs before the null check, so an unknown column name fails and is not
			// replaced by the default.
			return GetStringSafe(reader, reader.GetOrdinal(indexName));
		}

		/// <summary>
		///     безопасно получить строковое поле
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="indexName"></param>
		/// <param name="defaultValue"></param>
		/// <returns>строка или defauleValue (в случае null) </returns>
		public static String GetStringSafe(this IDataReader reader, String indexName, String defaultValue)
		{
			// The default applies only to DBNull. A missing column name still fails in GetOrdinal.
			return GetStringSafe(reader, reader.GetOrdinal(indexName), defaultValue);
		}
	}
}
