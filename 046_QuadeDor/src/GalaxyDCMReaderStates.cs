namespace QuadeDor
{
    /// <summary>
    /// Статусы считывателя ОРБИТЕР
    /// </summary>
    internal static class GalaxyDCMReaderStates
    {
        /// <summary>
        /// Замок считывателя открыт
        /// </summary>
        internal const string OPENED = "OPENED";

        /// <summary>
        /// Замок считывателя закрыт
        /// </summary>
        internal const string CLOSED = "CLOSED";
    }
}
