namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// параметры устройства
    /// </summary>
    internal static class DeviceParam
    {
        /// <summary>
        /// адрес
        /// </summary>
        internal const string IP = "_ip";

        /// <summary>
        /// номер устройства
        /// </summary>
        internal const string DEVICE_ID = "_device_id";

        /// <summary>
        /// порт
        /// </summary>
        internal const string PORT = "_port";

        /// <summary>
        /// таймаут
        /// </summary>
        internal const string TIMEOUT = "_timeout";

        /// <summary>
        /// количество повторов
        /// </summary>
        internal const string RETRIES = "_retries";
    }
}
