namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// реакции устройства
    /// </summary>
    internal static class DeviceReact
    {
        /// <summary>
        /// считать детей
        /// </summary>
        internal const string READ_CHILDREN = "READ_CHILDREN";

        /// <summary>
        /// квитировать активные шлейфы на всех панелях
        /// </summary>
        internal const string ACK_ALL = "ACK_ALL";

        /// <summary>
        /// сбросить активные шлейфы на всех панелях
        /// </summary>
        internal const string RESET_ALL = "RESET_ALL";

        /// <summary>
        /// включить глушение сирен на все шлейфы всех панелей
        /// </summary>
        internal const string SILENCE_ALL = "SILENCE_ALL";

        /// <summary>
        /// выключить глушение сирен на все шлейфы всех панелей
        /// </summary>
        internal const string UNSILENCE_ALL = "UNSILENCE_ALL";

        /// <summary>
        /// выключить задержку на включение сирен на всех панелях
        /// </summary>
        internal const string ALARM_DELAY_OFF = "ALARM_DELAY_OFF";

        /// <summary>
        /// квитировать все активные шлейфы не принадлежащие ни одной области
        /// </summary>
        internal const string ACK_EXCEPT_AREA = "ACK_EXCEPT_AREA";

        /// <summary>
        /// сбросить все активные шлейфы не принадлежащие ни одной области
        /// </summary>
        internal const string RESET_EXCEPT_AREA = "RESET_EXCEPT_AREA";

        /// <summary>
        /// выключить звуковую сигнализацию контроллера
        /// </summary>
        internal const string SILENCE_BUZZER = "SILENCE_BUZZER";
    }
}
