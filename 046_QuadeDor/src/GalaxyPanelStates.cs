namespace QuadeDor
{
    /// <summary>
    /// Статусы панели ОРБИТЕР
    /// </summary>
    internal static class GalaxyPanelStates
    {
        /// <summary>
        /// ОТСУТСТВИЕ 220В
        /// </summary>
        internal const string AC_FAIL = "AC_FAIL";

        /// <summary>
        /// ВСКРЫТ
        /// </summary>
        internal const string TAMPER = "TAMPER";

        /// <summary>
        /// Разряд АКБ
        /// </summary>
        internal const string BATTERY = "BATTERY";
    }
}
