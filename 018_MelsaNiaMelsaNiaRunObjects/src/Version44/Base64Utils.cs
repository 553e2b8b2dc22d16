/*
 * Converts text to and from Base64, always using UTF-8 for the bytes, so
 * Base64Decode(Base64Encode(s)) returns s; malformed input to Base64Decode throws FormatException
 * from Convert.FromBase64String.
 */
using System;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    class Base64Utils
    {
        internal static string Base64Encode(string plainText)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(plainText));
        }
        internal static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

    }
}
