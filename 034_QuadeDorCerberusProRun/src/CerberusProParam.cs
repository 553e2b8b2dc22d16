namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// параметры объекта церберусПро
    /// </summary>
    internal static class CerberusProParam
    {
        /// <summary>
        /// порт объекта
        /// </summary>
        internal const string PORT = "_port";

        /// <summary>
        /// ip объекта
        /// </summary>
        internal const string IP = "_ip";

        /// <summary>
        /// device id
        /// </summary>
        internal const string DEVICE_ID = "_device_id";

        /// <summary>
        /// refresh subscriptions time
        /// </summary>
        internal const string REFRESH_SUBSCRIPTION_TIME_SEC = "_refresh_subscription_time_sec";
        /// <summary>
        /// A minutes variant alongside the seconds parameter. How the two combine is decided where
        /// they are read.
        /// </summary>
        internal const string REFRESH_SUBSCRIPTION_TIME_MIN = "_refresh_subscription_time_min";
    }
}
