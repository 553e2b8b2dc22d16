/*
 * Defines control-character constants named as delimiters. The CII_ fields and the SEPARATOR
 * fields reuse the same code points, so SEPARATOR1 equals CII_TYPE_DELIM, and likewise for 2 and
 * 3.
 */
namespace JaldeRen
{
    static class SeparatorConfig
    {
        internal static readonly char CII_TYPE_DELIM = '\x01';
        internal static readonly char CII_PARAM_NAME_DELIM = '\x02';
        internal static readonly char CII_PARAM_NAMES_DELIM = '\x03';
        internal static readonly char CII_PARAM_DELIM = '\x04';
        internal static readonly char CII_INSTANCE_DELIM = '\x05';

        internal static readonly char SEPARATOR1 = '\x01';
        internal static readonly char SEPARATOR2 = '\x02';
        internal static readonly char SEPARATOR3 = '\x03';
    }
}
