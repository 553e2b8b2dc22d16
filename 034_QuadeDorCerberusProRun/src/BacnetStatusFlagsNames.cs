namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// имена бакнет статус флагов
    /// </summary>
    internal static class BacnetStatusFlagsNames
    {
        /// <summary>
        /// неисправность
        /// </summary>
        internal const string FAULT = "FAULT";

        /// <summary>
        /// переопределено
        /// </summary>
        internal const string OVERRIDDEN = "OVERRIDDEN";

        /// <summary>
        /// тревога
        /// </summary>
        internal const string ALARM = "ALARM";

        /// <summary>
        /// вне сервиса
        /// </summary>
        internal const string OUT_OF_SERVICE = "OUT_OF_SERVICE";
    }
}
