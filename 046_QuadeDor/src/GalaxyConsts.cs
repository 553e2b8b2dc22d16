namespace QuadeDor
{
    /// <summary>
    /// Константы для настройки соединения с ОРБИТЕР
    /// </summary>
    internal static class GalaxyConsts
    {
        /// <summary>
        /// RS232
        /// </summary>
        internal const int RS232 = 0;

        /// <summary>
        /// Ethernet
        /// </summary>
        internal const int ETHERNET = 1;
    }
}
