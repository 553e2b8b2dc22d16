using System.Data;

namespace MelsaNia.MelsaNiaRun.Objects.Version33 {
    /// <summary>
    /// Класс расширений для объекта MySqlDataReader, выполняет преобразование объекта и выполняет проверку
    /// значений на null.
    /// </summary>
    internal static class MySqlDataReaderExt {
        /// <summary>
        /// Получить строковое значение из объекта ответа из БД (MySqlDataReader).
        /// </summary>
        /// <param name="reader">Объект из созначений БД.</param>
        /// <param name="colIndex">Показатель индекса столбца таблицы БД</param>
        /// <returns>
        /// Возвращает значение указанного столбца в формате CLR в соответствии с данными MySQL в текущей строке.
        /// </returns>
        public static string GetStringSafe(this IDataReader reader, int colIndex) {
            // A database NULL becomes an empty string, so callers cannot tell NULL from a stored
            // empty value.
            if (reader.IsDBNull(colIndex))
                return string.Empty;
            return reader.GetString(colIndex);
        }

        /// <summary>
        /// Same as above, but with a caller-chosen value for NULL.
        /// </summary>
        public static string GetStringSafe(this IDataReader reader, int colIndex, string defaultValue) {
            return reader.IsDBNull(colIndex) ? defaultValue : reader.GetString(colIndex);
        }

        public static string GetStringSafe(this IDataReader reader, string indexName) {
            return GetStringSafe(reader, reader.GetOrdinal(indexName));
        }

        /// <summary>
        /// GetOrdinal fails on an unknown column name. The default covers NULL only, not a missing
        /// column.
        /// </summary>
        public static string GetStringSafe(this IDataReader reader, string indexName, string defaultValue) {
            return GetStringSafe(reader, reader.GetOrdinal(indexName), defaultValue);
        }
    }
}
