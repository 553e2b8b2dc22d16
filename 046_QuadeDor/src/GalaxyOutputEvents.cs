namespace QuadeDor
{
    /// <summary>
    /// События выхода контроллера ОРБИТЕР
    /// </summary>
    internal static class GalaxyOutputEvents
    {
        /// <summary>
        /// СРАБОТАЛ
        /// </summary>
        internal const string ON = "_ON";

        /// <summary>
        /// ВОССТАНОВЛЕН
        /// </summary>
        internal const string OFF = "_OFF";

        /// <summary>
        /// Привод АВТОМАТИЧЕСКИ ЗАБЛОКИРОВАН
        /// </summary>
        internal const string LOCKED = "_LOCKED";

        /// <summary>
        /// Привод АВТОМАТИЧЕСКИ РАЗБЛОКИРОВАН
        /// </summary>
        internal const string UNLOCKED = "_UNLOCKED";
    }
}
