/*
 * Single control-character delimiters for splitting serialized data. The CII_* names and
 * SEPARATOR1-3 share values, so SEPARATOR2, which Timezone.TryParse splits on, is the same char as
 * CII_PARAM_NAME_DELIM.
 */
namespace JaldeRen
{
    internal static class SeparatorConfig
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
