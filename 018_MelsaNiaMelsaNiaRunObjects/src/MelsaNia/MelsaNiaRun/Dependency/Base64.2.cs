/*
 * String helpers for Base64. Encoding and decoding run through ASCII, and IsBase64 tests whether a
 * string decodes and then re-encodes to itself.
 */
using System;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Dependency
{
    static class Base64
    {
        /// <summary>
        /// Кодирует строку в BASE64
        /// </summary>
        /// <param name="toEncode"></param>
        /// <returns></returns>
        public static string EncodeTo64(this string toEncode)
        {
            // ASCII encoding turns each non-ASCII character into '?', so such text does not
            // round-trip.
            byte[] toEncodeAsBytes
                  = System.Text.Encoding.ASCII.GetBytes(toEncode);
            string returnValue
                  = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }
        /// <summary>
        /// Раскодирует строку из BASE64
        /// </summary>
        /// <param name="encodedData"></param>
        /// <returns></returns>
        public static string DecodeFrom64(this string encodedData)
        {
            // FromBase64String throws FormatException on malformed input, and any decoded byte
            // above 127 becomes '?'.
            byte[] encodedDataAsBytes
                = System.Convert.FromBase64String(encodedData);
            string returnValue =
               System.Text.Encoding.ASCII.GetString(encodedDataAsBytes);
            return returnValue;
        }

        public static bool IsBase64(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;

            // Base64 text always has a length that is a multiple of 4. For example, "QQ==" encodes
            // "A", so "QQ=" fails here.
            if (str.Length % 4 != 0)
                return false;

            try
            {
                // Bytes that are not valid UTF-8 decode to replacement characters, so their
                // re-encoding differs from the input and the check fails. The comparison below
                // ignores letter case.
                string decoded = Encoding.UTF8.GetString(Convert.FromBase64String(str));
                string recoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(decoded));

                if (str.Equals(recoded, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }
    }
}
