namespace QuadeDor
{
    /// <summary>
    /// Статусы модуля ввода-вывода ОРБИТЕР
    /// </summary>
    internal static class GalaxyRIOStates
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
