/*
 * Control characters 0x01 to 0x05 used as delimiters; SEPARATOR1 to SEPARATOR3 hold the same
 * values as the first three CII delimiters.
 */
namespace JaldeRen
{
    internal static class SeparatorConfig
    {
        internal static readonly char CII_TYPE_DELIM = (char)0x01;
        internal static readonly char CII_PARAM_NAME_DELIM = (char)0x02;
        internal static readonly char CII_PARAM_NAMES_DELIM = (char)0x03;
        internal static readonly char CII_PARAM_DELIM = (char)0x04;
        internal static readonly char CII_INSTANCE_DELIM = (char)0x05;
        internal static readonly char SEPARATOR1 = (char)0x01;
        internal static readonly char SEPARATOR2 = (char)0x02;
        internal static readonly char SEPARATOR3 = (char)0x03;
    }
}
