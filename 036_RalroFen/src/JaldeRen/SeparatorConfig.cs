/*
 * Holds control-character delimiters with code points 1 through 5. SEPARATOR1 to SEPARATOR3 have
 * the same values, 1 to 3, as the first three CII delimiters, so both sets produce the same
 * characters.
 */
namespace JaldeRen
{
    static class SeparatorConfig
    {
        internal static readonly char CII_TYPE_DELIM = (char)1;
        internal static readonly char CII_PARAM_NAME_DELIM = (char)2;
        internal static readonly char CII_PARAM_NAMES_DELIM = (char)3;
        internal static readonly char CII_PARAM_DELIM = (char)4;
        internal static readonly char CII_INSTANCE_DELIM = (char)5;

        internal static readonly char SEPARATOR1 = (char)1;
        internal static readonly char SEPARATOR2 = (char)2;
        internal static readonly char SEPARATOR3 = (char)3;
    }
}
