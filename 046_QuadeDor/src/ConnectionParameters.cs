namespace QuadeDor
{
    using DRAREREX.Misc;
    using System.IO.Ports;

    /// <summary>
    /// Базовый класс для настроек порта
    /// </summary>
    internal abstract class ConnectionParameters
    {
        /// <summary>
        /// Определен ли переключатель «8» на dipswitch панели
        /// </summary>
        internal readonly bool IsDipswitch8On;

        /// <summary>
        /// Время отклика в мс
        /// </summary>
        internal readonly int TimeOut;

        /// <summary>
        /// Код для удаленного подключения
        /// </summary>
        internal readonly string RemoteCode;

        /// <summary>
        /// Версия панели 
        /// </summary>
        internal readonly int PanelVersion;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="msg"> Message с параметрами подключения </param>
        protected ConnectionParameters(Msg msg)
        {
            // Only a dip8 value of 1 turns the flag on.
            IsDipswitch8On = msg.GetParamAsInt32("dip8") == 1;
            // The timeout is taken as given in milliseconds, with no range check.
            TimeOut = msg.GetParamAsInt32("timeout");
            RemoteCode = msg.GetParam("remote_code");
            PanelVersion = msg.GetParamAsInt32("version");
        }
    }
}
