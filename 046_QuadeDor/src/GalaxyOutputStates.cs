namespace QuadeDor
{
    /// <summary>
    /// Статусы выхода контроллера ОРБИТЕР
    /// </summary>
    internal static class GalaxyOutputStates
    {
        /// <summary>
        /// СРАБОТАЛ
        /// </summary>
        internal const string ON = "ON";

        /// <summary>
        /// ВОССТАНОВЛЕН
        /// </summary>
        internal const string OFF = "OFF";

        /// <summary>
        /// ЗАБЛОКИРОВАН
        /// </summary>
        internal const string LOCKED = "LOCKED";
    }
}
