/*
 * Names the controller tables as plain strings, one member per table. Users and Authorizations are
 * compile-time constants, so they can appear in switch cases, attribute arguments and other
 * constants. The remaining names are static read-only fields, set once when the class is first
 * touched.
 */
namespace zk.run.ControllerDB
{
    internal static class DBTables
    {
        internal const string Users = "user";
        internal const string Authorizations = "userauthorize";

        internal static readonly string Holidays = "holiday";
        internal static readonly string TimeZones = "timezone";

        internal static readonly string Transactions = "transaction";

        internal static readonly string FirstCards = "firstcard";
        internal static readonly string MultiCards = "multimcard";
        internal static readonly string InOutFunctions = "inoutfun";

        internal static readonly string TemplateV10 = "templatev10";
        internal static readonly string Template = "template";
        internal static readonly string LossCard = "losscard";
        internal static readonly string AntipassBack = "antipassback";
        internal static readonly string AccessRTLog = "accessrtlog";
        internal static readonly string CardInfo = "cardinfo";
        internal static readonly string ExtUser = "extuser";
        internal static readonly string MultiCardUser = "mulcarduser";

        internal static readonly string OutRelaySetting = "outrelaysetting";
        /// <summary>
        /// Unlike every other name here it contains capitals, and it is stored exactly as written.
        /// </summary>
        internal static readonly string DSTSetting = "DSTSetting";

        internal static readonly string LogFomat = "logfmt";
    }
}
