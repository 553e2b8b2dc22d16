namespace QuadeDor
{
    using DRAREREX.Misc;

    /// <summary>
    /// Настройки порта Ethernet
    /// </summary>
    internal sealed class EthernetParams : ConnectionParameters
    {
        /// <summary>
        /// Адрес панели
        /// </summary>
        internal readonly string PanelIP;

        /// <summary>
        /// Порт панели
        /// </summary>
        internal readonly int PanelPort;

        /// <summary>
        /// Адрес приемника событий
        /// </summary>
        internal readonly string EventsIP;

        /// <summary>
        /// Порт приемника событий
        /// </summary>
        internal readonly int EventsPort;

        /// <summary>
        /// Конструктор
        /// <para>Получает настройки порта Ethernet из Message</para> 
        /// </summary>
        /// <param name="msg"> Message с параметрами подключения</param>
        internal EthernetParams(Msg msg)
            : base(msg)
        {
            PanelIP = msg.GetParam("galaxy_address");
            // The panel port is always 10005, unlike the events port taken from the message.
            PanelPort = 10005;
            EventsIP = msg.GetParam("event_address");
            // The event port comes from the message, unlike the panel port.
            EventsPort = msg.GetParamAsInt32("event_port");
        }
    }
}
