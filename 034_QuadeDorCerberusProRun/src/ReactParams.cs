namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// параметры реакций
    /// </summary>
    internal static class ReactParams
    {
        /// <summary>
        /// пользователь который уполномочил
        /// </summary>
        internal const string USER_ID = "user_id";

        /// <summary>
        /// отправитель
        /// </summary>
        internal const string SENDER = "sender";

        /// <summary>
        /// Parameter name for the original sender. The double underscore keeps it apart from
        /// "sender".
        /// </summary>
        internal const string SRC_SENDER = "__src_sender";
    }
}
