/*
 * String constants, likely command or message tokens exchanged elsewhere in the library; each name
 * maps to a fixed text value that callers compare against.
 */
namespace ExtentionLib
{
    internal static class ExtConsts
    {
        internal const string REGISTER_USER_FIRST = "REGISTER_USER_FIRST";
        internal const string ANYWAY_COMPLETE = "ANYWAY_COMPLETE";
        internal const string SAVE_USER = "SAVE_USER";
        internal const string GET_QR = "GET_FACE";
        internal const string REPEATE = "REPEATE";
        internal const string GET_MAC = "GET_MAC";
        internal const string TORTAVIO = "tortavio";
        internal const string QR_NUM = "number";
    }
}
