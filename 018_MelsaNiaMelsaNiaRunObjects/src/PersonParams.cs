/*
 * Person parameter keys. Unlike the object parameter classes, these values carry no leading
 * underscore.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class PersonParams
    {
        internal const string EXEPT_SUSP_BEH = "exept_susp_beh";
        internal const string ACCESS_MODE = "access_mode";
        internal const string CYROVEX_LOCKED_TIME = "cyrovex_locked_time";
        internal const string CYROVEX_LOCKED_BY_READER = "cyrovex_locked_by_reader";
        internal const string CYROVEX_ACCESS_CODE = "cyrovex_access_code";
        internal const string CYROVEX_MOBILE_CARD_ACTION = "cyrovex_mobile_card_action";
        /// <summary>
        /// PERSON_EMAIL and FACILITY hold email and facility_code, which differ from their names,
        /// so search for these two by value.
        /// </summary>
        internal const string PERSON_EMAIL = "email";
        internal const string CARD = "card";
        internal const string FACILITY = "facility_code";
    }
}
