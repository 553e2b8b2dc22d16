namespace QuadeDor
{
    /// <summary>
    /// Общие статусы для объектов сигнализации
    /// </summary>
    internal static class GalaxyCommonStates
    {
        /// <summary>
        /// НЕ ОПРЕДЕЛЕН
        /// </summary>
        internal const string UNKNOWN = "UNKNOWN";

        /// <summary>
        /// НОРМА
        /// </summary>
        internal const string NORM = "NORM";

        /// <summary>
        /// ОТСУТСТВИЕ СВЯЗИ
        /// </summary>
        internal const string LOST = "LOST";
    }
}
