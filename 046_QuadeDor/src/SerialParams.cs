using System.IO.Ports;
using DRAREREX.Misc;

namespace QuadeDor
{
    /// <summary>
    /// Настройки порта Serial
    /// </summary>
    internal sealed class SerialParams : ConnectionParameters
    {
        /// <summary>
        /// Адрес порта
        /// </summary>
        internal readonly int Port;

        /// <summary>
        /// Скорость обмена информацией
        /// </summary>
        internal readonly int Baudrate;

        /// <summary>
        /// Определитель четности
        /// </summary>
        internal readonly Parity Parity;

        /// <summary>
        /// Количество бит данных в каждом байте
        /// </summary>
        internal readonly int DataBits;

        /// <summary>
        /// Количество стоп-бит на байт
        /// </summary>
        internal readonly StopBits StopBits;

        /// <summary>
        /// Конструктор
        /// <para>Получает настройки порта serial из Message</para> 
        /// </summary>
        /// <param name="msg"> Message с параметрами подключения</param>
        internal SerialParams(Msg msg)
            : base(msg)
        {
            Port = msg.GetParamAsInt32("port");
            Baudrate = msg.GetParamAsInt32("baudrate");
            // Parity is always None; the message does not set it.
            Parity = Parity.None;
            DataBits = msg.GetParamAsInt32("data_bits");
            // stop_bit 1 gives one stop bit; any other value gives two.
            StopBits = msg.GetParamAsInt32("stop_bit") == 1 ? StopBits.One : StopBits.Two;
        }
    }
}
