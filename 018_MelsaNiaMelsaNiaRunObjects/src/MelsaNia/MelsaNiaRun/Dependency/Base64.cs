/*
 * Converts text to and from Base64 through UTF-8 bytes, and checks whether a string has the shape
 * of Base64.
 */
using System;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Dependency
{
    public static class Base64
    {
        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
            string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        public static string DecodeFrom64(string encodedData)
        {
            // FromBase64String throws FormatException on input that is not valid Base64.
            byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
            string returnValue = System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
            return returnValue;
        }

        public static Boolean IsBase64(string s)
        {
            s = s.Trim();
            // The trimmed length must be a multiple of 4, and only letters, digits, '+' and '/'
            // may appear, followed by up to three '='. "QQ==" passes and "abc" fails. An empty
            // string passes, and null throws on Trim.
            return (s.Length % 4 == 0) && System.Text.RegularExpressions.Regex.IsMatch(s, @"^[a-zA-Z0-9\+/]*={0,3}$", System.Text.RegularExpressions.RegexOptions.None);

        }
    }
}
