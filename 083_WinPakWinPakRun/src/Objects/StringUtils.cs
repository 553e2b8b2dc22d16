/*
 * Shortens a string to at most maxLength characters: 300 characters with a limit of 255 keep the
 * first 255, and shorter strings come back unchanged.
 */
namespace WinPak.WinPakRun.Objects
{
    public static class StringUtils
    {
        public static string TruncateLongString(this string str, int maxLength)
        {
            if (str.Length > maxLength)
            {
                return str.Remove(maxLength);
            }
            else
            {
                return str;
            }          
        } 
    }
}
