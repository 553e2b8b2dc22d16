namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// константы интеллекта
    /// </summary>
    internal static class IntellectConst
    {
        /// <summary>
        /// порт интеллекта церберусПро
        /// </summary>
        internal const int PORT = 2397;
    }
}
