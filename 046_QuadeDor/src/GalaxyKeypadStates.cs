namespace QuadeDor
{
    /// <summary>
    /// Статусы клавиатуры ОРБИТЕР
    /// </summary>
    internal static class GalaxyKeypadStates
    {
        /// <summary>
        /// ВСКРЫТ
        /// </summary>
        internal const string TAMPER = "TAMPER";
    }
}
