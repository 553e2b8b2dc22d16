namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// реакции областей пожарной сигнализации
    /// </summary>
    internal static class AreaFireDetectionReact
    {
        /// <summary>
        /// сквитировать все шлейфы
        /// </summary>
        internal const string ACK_ALL = "ACK_ALL";

        /// <summary>
        /// сбросить все шлейфы
        /// </summary>
        internal const string RESET_ALL = "RESET_ALL";

        /// <summary>
        /// включить глушение сирен на все шлейфы области
        /// </summary>
        internal const string SILENCE_ALL = "SILENCE_ALL";

        /// <summary>
        /// выключить глушение сирен на все шлейфы области
        /// </summary>
        internal const string UNSILENCE_ALL = "UNSILENCE_ALL";

        /// <summary>
        /// выключить задержку на включение сирен
        /// </summary>
        internal const string ALARM_DELAY_OFF = "ALARM_DELAY_OFF";

        /// <summary>
        /// The reaction name is the same as the constant's text.
        /// </summary>
        internal const string ENABLE_BCNT = "ENABLE_BCNT";

        /// <summary>
        /// The reaction name is the same as the constant's text, and it pairs with ENABLE_BCNT.
        /// </summary>
        internal const string DISABLE_BCNT = "DISABLE_BCNT";
    }
}
