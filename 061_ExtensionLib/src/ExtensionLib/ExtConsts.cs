/*
 * Holds fixed string values as internal constants in one static class, so each text is written in
 * one place; where a name and its text differ, code compares the text, not the name.
 */
namespace ExtensionLib
{
    internal static class ExtConsts
    {
        #region Internal constants

        internal const string REGISTER_USER_FIRST = "REGISTER_USER_FIRST";
        internal const string ANYWAY_COMPLETE = "ANYWAY_COMPLETE";
        internal const string SAVE_USER = "SAVE_USER";
        internal const string GET_QR = "GET_FACE";
        internal const string REPEATE = "REPEATE";
        internal const string GET_MAC = "GET_MAC";
        internal const string TORTAVIO = "tortavio";
        /// <summary>
        /// Holds the lowercase text "number", which differs from the constant's name.
        /// </summary>
        internal const string QR_NUM = "number";
        #endregion Internal constants
    }
}
