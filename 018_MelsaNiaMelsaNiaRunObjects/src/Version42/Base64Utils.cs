using System;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    /// Кодирование данных RFC 2045-MIME
    /// </summary>
    class Base64Utils
    {
        /// <summary>
        ///     Преобразует указанную строку в эквивалентное
        ///     строковое представление, закодированное в base 64.
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        internal static string Base64Encode(string plainText)
        {
            // The text is taken as UTF-8 bytes, so non-ASCII text round-trips through
            // Base64Decode.
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        ///     Преобразует указанную строку, которая кодирует двоичные данные
        ///     как цифры Base64, в исходную строку UTF-8.
        /// </summary>
        /// <param name="base64EncodedData"></param>
        /// <returns></returns>
        internal static string Base64Decode(string base64EncodedData)
        {
            // This throws FormatException on input that isn't valid Base64.
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }

    }
}
