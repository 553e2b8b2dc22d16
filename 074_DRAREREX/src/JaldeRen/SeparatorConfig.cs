/*
 * Control characters 1 to 5 serve as delimiters for types, parameter names, name lists, parameters
 * and instances. SEPARATOR1 to SEPARATOR3 repeat the first three values, so both sets split alike.
 */
namespace JaldeRen
{
    /// <summary>
    /// used to split CII parameters from message
    /// </summary>
    internal static class SeparatorConfig
    {
        internal static readonly char CII_TYPE_DELIM      = (char)1 ;
        internal static readonly char CII_PARAM_NAME_DELIM= (char)2 ;
        internal static readonly char CII_PARAM_NAMES_DELIM=(char)3 ;
        internal static readonly char CII_PARAM_DELIM     = (char)4 ;
        internal static readonly char CII_INSTANCE_DELIM  = (char)5 ;

        internal static readonly char SEPARATOR1 = (char)1;
        internal static readonly char SEPARATOR2 = (char)2;
        internal static readonly char SEPARATOR3 = (char)3;
    }
}
