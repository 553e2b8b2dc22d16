using System;

namespace QuadeDor
{
    internal static class StringExtension
    {
        static readonly char[] RESTRICTED_CHARACTERS = { '<', '>', '|' };

        /// <summary>
        /// True if '&lt;', '&gt;' or '|' occurs anywhere. A null string throws.
        /// </summary>
        internal static bool HasRestrictedCharacrters( this string theString )
        {
            //Double negative, because HasRestrictedCharacrters means IndexOfAny can find the symbol
            return !( theString.IndexOfAny( RESTRICTED_CHARACTERS ) == -1 );
        }
    }
}
