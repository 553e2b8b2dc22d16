namespace QuadeDor
{
    /// <summary>
    /// Статусы контроллера ОРБИТЕР
    /// </summary>
    internal static class GalaxyDCMStates
    {
        /// <summary>
        /// ВСКРЫТ
        /// </summary>
        internal const string TAMPER = "TAMPER";

        /// <summary>
        /// ДВЕРЬ УДЕРЖИВАЕТСЯ ОТКРЫТОЙ
        /// </summary>
        internal const string PROPPED = "PROPPED";

        /// <summary>
        /// ПРИНУДИТЕЛЬНОЕ ОТКРЫТИЕ
        /// </summary>
        internal const string FORCED = "FORCED";
    }
}
