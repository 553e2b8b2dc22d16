/*
 * Converts text to and from Base64 through UTF-8 bytes, with the same steps as the Dependency
 * Base64 helper.
 */
using System;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    class Base64Utils
    {
        internal static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        internal static string Base64Decode(string base64EncodedData)
        {
            // Input that is not valid Base64 makes FromBase64String throw FormatException.
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
