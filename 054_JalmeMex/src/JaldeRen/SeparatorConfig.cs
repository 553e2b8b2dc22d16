/*
 * Holds control-character codes used as delimiters in serialized type, parameter-name, parameter
 * and instance data.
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

        /// <summary>
        /// These three reuse codes 1 to 3, so each equals the CII delimiter with the same code.
        /// </summary>
        internal static readonly char SEPARATOR1 = (char)1;
        internal static readonly char SEPARATOR2 = (char)2;
        internal static readonly char SEPARATOR3 = (char)3;
    }
}
