namespace QuadeDor
{
    /// <summary>
    /// События группы ОРБИТЕРА
    /// </summary>
    internal static class GalaxyGroupEvents
    {
        /// <summary>
        /// ТРЕВОГА
        /// </summary>
        internal const string ALARM = "_ALARM";

        /// <summary>
        /// Обновление СТАТУСА
        /// </summary>
        internal const string STATE_REQ = "_STATE_REQ";

        /// <summary>
        /// Постановка на ОХРАНУ
        /// </summary>
        internal const string SET = "_SET";

        /// <summary>
        /// Снятие с ОХРАНЫ
        /// </summary>
        internal const string UNSET = "_UNSET";

        /// <summary>
        /// ЧАСТИЧНАЯ ОХРАНА
        /// </summary>
        internal const string PART_SET = "_PART_SET";

        /// <summary>
        /// Готов к ОХРАНЕ
        /// </summary>
        internal const string READY_TO_SET = "_READY_TO_SET";

        /// <summary>
        /// Заблокирована по ВРЕМЕНИ
        /// </summary>
        internal const string TIME_LOCKED = "_TIME_LOCKED";
    }
}
