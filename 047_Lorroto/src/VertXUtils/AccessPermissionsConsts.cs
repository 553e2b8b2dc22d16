/*
 * Groups integer and string constants for building and reading access-control text. They cover
 * holiday, schedule and access-level format strings, interval lengths, day-code bit numbers,
 * paired string and numeric ids for the always and never time zones and for full or denied access,
 * and the field positions of an account record.
 */
namespace Lorroto.VertXUtils
{
    class AccessPermissionsConsts
    {
        // Common constants
        internal const int HOLIDAY_GROUP = 1;
        // Holiday constants
        internal const string HOLIDAY_FORMAT = "{0} {1} {2} {3}";
        // Schedule constants
        internal const string SCHEDULE_FORMAT = "{0} {1} {2} 0 {3} {4} {5} {6} {7} {8}";
        internal const string WORKDAY_IDENT = "i";
        internal const string HOLIDAY_IDENT = "h";
        internal const string DEFAULT_CENTURY = "20";
        internal const int SHORT_YEAR_LEN = 2;
        internal const int SCHEDULE_INTRV_LEN = 3;
        /// <summary>
        /// The first interval is one character longer than each later one (4 against 3). Access
        /// levels use the same 4 and 3 split.
        /// </summary>
        internal const int SCHEDULE_FIRST_INTRV_LEN = 4;
        /// <summary>
        /// Eight day codes fit bit numbers 0 to 7, and the top two are SUNDAY_BIT_NUMBER and
        /// HOLIDAY_BIT_NUMBER.
        /// </summary>
        internal const int SCHEDULE_DAY_CODES_COUNT = 8;
        internal const int SCHEDULE_DAY_INTERVALS_MAX_COUNT = 5;
        // Holiday day code
        internal const int HOLIDAY_BIT_NUMBER = 7;
        // Sunday day code
        internal const int SUNDAY_BIT_NUMBER = 6;
        /// <summary>
        /// Sunday's day code is 0 while its bit number is 6, so the two values are not
        /// interchangeable.
        /// </summary>
        internal const int SUNDAY_DAY_CODE = 0;
        // Timezones
        internal const string ALWAYS_TIME_ZONE_ID = "*";
        /// <summary>
        /// The never id is an empty string and the always id is an asterisk; their numeric ids are
        /// 1 and 2, and 3 comes next.
        /// </summary>
        internal const string NEVER_TIME_ZONE_ID = "";
        internal const int ALWAYS_TIME_ZONE_HID_ID = 1;
        internal const int NEVER_TIME_ZONE_HID_ID = 2;
        internal const int TIME_ZONE_HID_ID = 3;
        // Access levels
        internal const int ACCESS_LEVEL_INTRV_LEN = 3;
        internal const int ACCESS_LEVEL_FIRST_INTRV_LEN = 4;
        // Access rights
        internal const int FULL_ACCESS_HID_ID = 1;
        internal const string FULL_ACCESS_INTELLECT_ID = "*";
        internal const int ACCESS_DENIED_HID_ID = 2;
        internal const string ACCESS_DENIED_INTELLECT_ID = "-";
        // Permissions
        internal const int ACCESS_LEVEL_HID_ID = 3;
        internal const string ACCESS_LEVEL_FORMAT = "{0} {1} ";
        // Account data
        internal const int ACCOUNT_DATA_LEN = 14;
        /// <summary>
        /// Positions 0 to 13 index the ACCOUNT_DATA_LEN (14) fields of an account record. Any
        /// change must keep them distinct and within that length.
        /// </summary>
        internal const int ACCOUNT_ID_POS = 0;
        internal const int ACCOUNT_FACILITY_POS = 1;
        internal const int ACCOUNT_CARD_NUMBER_POS = 2;
        internal const int ACCOUNT_PIN_POS = 3;
        internal const int ACCOUNT_APB_POS = 4;
        internal const int ACCOUNT_ACCESS_LEVEL_POS = 5;
        internal const int ACCOUNT_BEGIN_DATE_POS = 6;
        internal const int ACCOUNT_END_DATE_POS = 7;
        internal const int ACCOUNT_USER_LOCKED_POS = 8;
        internal const int ACCOUNT_ENABLE_PIN_COMMANDS_POS = 9;
        internal const int ACCOUNT_PIN_EXEMPT_POS = 10;
        internal const int ACCOUNT_USE_EXTENDED_ACCESS_POS = 11;
        internal const int ACCOUNT_ESCORT_ID_POS = 12;
        internal const int ACCOUNT_LINE_TAG_POS = 13;
        /// <summary>
        /// The APB value is inverted: "0" marks the account exempt and "1" marks it not exempt.
        /// </summary>
        internal const string ACCOUNT_APB_EXEMPT = "0";
        internal const string ACCOUNT_APB_NOT_EXEMPT = "1";
    }
}
