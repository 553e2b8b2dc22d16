namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// статус объекта значения
    /// </summary>
    internal enum PropPresentValue
    {
        /// <summary>
        /// Zero is the enum default, so new objects start as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        OFFLINE = 1,
        NOT_STARTED = 2,
        OK = 3,
    }
}
