namespace QuadeDor
{
    /// <summary>
    /// Типы событий ОРБИТЕР
    /// </summary>
    internal static class GalaxyLogType
    {
        /// <summary>
        /// Приход события
        /// </summary>
        internal const string LOG_PLUS = "LOG+";

        /// <summary>
        /// Расход события
        /// </summary>
        internal const string LOG_MINUS = "LOG-";
    }
}
