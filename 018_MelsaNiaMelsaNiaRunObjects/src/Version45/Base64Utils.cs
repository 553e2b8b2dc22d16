/*
 * Converts text to and from Base64, using UTF-8 as the byte form in both directions so the two
 * methods round-trip a string.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    using System;
    using System.Text;
    using MelsaNia.Objects;

    /// <summary>
    /// Кодировщик и декодировщик Base64
    /// </summary>
    internal class Base64Utils
    {
        internal static string Base64Encode(string plainText)
        {            
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        internal static string Base64Decode(string base64EncodedData)
        {
            // Throws FormatException when the input is not valid Base64.
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
