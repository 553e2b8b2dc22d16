/*
 * Regular expressions and lengths for parsing MAC addresses, delimiters, controller types, dates
 * and I/O rules.
 */
namespace Lorroto.VertXUtils
{
    class ParserConsts
    {
        /// <summary>
        /// Matches three colon-separated hex pairs, 8 characters in all (SHORT_MAC_ADDRESS_LENGTH);
        /// the full form has six pairs, 17 characters.
        /// </summary>
        internal const string MAC_ADDRESS_PARSER          = "[0-9a-fA-F]{2}(:[0-9a-fA-F]{2}){2}";
        internal const string FULL_MAC_ADDRESS_PARSER     = "[0-9a-fA-F]{2}(:[0-9a-fA-F]{2}){5}";
        /// <summary>
        /// Inside the brackets, #-. is a character range, so the class matches everything from '#'
        /// to '.' as well as ';', and then allows one optional whitespace character.
        /// </summary>
        internal const string DELIMITER_PARSER            = @"[;*&#-.]\s{0,1}";
        internal const string CONTROLLER_TYPE_PARSER      = "(E|V|EH)[1240]{3,4}";
        /// <summary>
        /// Captures one or two digits, a non-space separator, one or two digits, then an optional
        /// separator and an optional 2- to 4-digit group.
        /// </summary>
        internal const string DATE_PARSER                 = @"(\d{1,2})\S(\d{1,2})\S{0,1}(\d{2,4}){0,1}";
        internal const string IO_RULES_PARSER             = @"[@][\w;.]{1,}[@]";
        
        internal const int FULL_MAC_ADDRESS_LENGTH        = 17;
        internal const int SHORT_MAC_ADDRESS_LENGTH       = 8;
        /// <summary>
        /// In a 17-character address "AA:BB:CC:DD:EE:FF", index 9 is where "DD" starts, so taking 8
        /// characters from there gives the last three pairs.
        /// </summary>
        internal const int SHORT_MAC_ADDRESS_START_POS    = 9;
    }
}
