namespace QuadeDor
{
    /// <summary>
    /// Статусы группы ОРБИТЕР
    /// </summary>
    internal static class GalaxyGroupStates
    {
        /// <summary>
        /// В ТРЕВОГЕ
        /// </summary>
        internal const string ALARM = "ALARM";

        /// <summary>
        /// Были запрошены состояния зон + общее состояние группы
        /// </summary>
        internal const string STATE_REQ = "STATE_REQ";

        /// <summary>
        /// ВЫХОДИЛА В ТРЕВОГУ
        /// </summary>
        internal const string WAS_ALARM = "WAS_ALARM";

        /// <summary>
        /// В ОХРАНЕ
        /// </summary>
        internal const string SET = "SET";

        /// <summary>
        /// СНЯТА С ОХРАНЫ
        /// </summary>
        internal const string UNSET = "UNSET";

        /// <summary>
        /// ЧАСТИЧНАЯ ОХРАНА
        /// </summary>
        internal const string PART_SET = "PART_SET";

        /// <summary>
        /// ГОТОВ К ОХРАНЕ
        /// </summary>
        internal const string READY_TO_SET = "READY_TO_SET";

        /// <summary>
        /// ЗАБЛОКИРОВАНА ПО ВРЕМЕНИ
        /// </summary>
        internal const string TIME_LOCKED = "TIME_LOCKED";
    }
}
