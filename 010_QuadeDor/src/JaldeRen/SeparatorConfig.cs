/*
 * Holds the control characters that split message fields. SEPARATOR1 to SEPARATOR3 repeat the
 * codes of the first three CII delimiters, so splitting on SEPARATOR2 also splits on
 * CII_PARAM_NAME_DELIM.
 */
namespace JaldeRen
{
    /// <summary>
    /// Разделители полей сообщений
    /// </summary>
    internal static class SeparatorConfig
    {
        internal static readonly char CII_TYPE_DELIM = '\u0001';
        internal static readonly char CII_PARAM_NAME_DELIM = '\u0002';
        internal static readonly char CII_PARAM_NAMES_DELIM = '\u0003';
        internal static readonly char CII_PARAM_DELIM = '\u0004';
        internal static readonly char CII_INSTANCE_DELIM = '\u0005';
        internal static readonly char SEPARATOR1 = '\u0001';
        internal static readonly char SEPARATOR2 = '\u0002';
        internal static readonly char SEPARATOR3 = '\u0003';
    }
}
