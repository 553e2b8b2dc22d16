using System;
using System.IO.Ports;
using System.Threading;
namespace QuadeDor
{
    /// <summary>
    /// RS транспортное средство
    /// </summary>
    class RsTransport : Transport
    {
        /// <summary>
        /// Скорость работы
        /// </summary>
        static int BAUDRATE = 19200;
        /// <summary>
        /// Устройство (порт)
        /// </summary>
        private SerialPort _port;
        /// <summary>
        /// Конструктор
        /// </summary>
        internal RsTransport() : base() { }
        /// <summary>
        /// Начало работы
        /// </summary>
        protected override void doBegin()
        {
            // Connect data must be a boxed byte holding the COM port number; anything else fails
            // without a reconnect.
            if (!(_connectData is byte))
            {
                changeChannelState(false);
                return;
            }

            // A value of 3 opens COM3 at 19200 baud with the SerialPort defaults for the other
            // settings.
            _port = new SerialPort(string.Format("COM{0}", (byte)_connectData), BAUDRATE);
            try
            {
                _port.Open();
                changeChannelState(true);
            }
            catch (Exception)
            {
                // An open failure, such as a busy or missing port, arms the reconnect timer.
                changeChannelState(false, true);
            }
        }
        /// <summary>
        /// Признак наличия данных
        /// </summary>
        /// <returns>Результат</returns>
        protected override bool isLowLevelDataPresent()
        {
            return _port.BytesToRead > 0;
        }
        /// <summary>
        /// Запись данных
        /// </summary>
        /// <param name="rawData">Данные</param>
        /// <returns>Результат</returns>
        protected override bool doLowLevelWrite(byte[] rawData)
        {
            // A short pause before each write gives the line a gap between frames.
            Thread.Sleep(10);
            _port.Write(rawData, 0, rawData.Length);
            // SerialPort.Write returns nothing, so a write is counted as success unless it throws.
            return true;
        }
        /// <summary>
        /// Чтение данных
        /// </summary>
        /// <param name="buffer">Буфер данных</param>
        /// <returns>Результат</returns>
        protected override bool doLowLevelRead(out byte[] buffer)
        {
            buffer = new byte[_port.BytesToRead];
            return _port.Read(buffer, 0, buffer.Length) == buffer.Length;
        }
        /// <summary>
        /// Остановка работы
        /// </summary>
        protected override void doStop()
        {
            if (_port != null)
            {
                if (_port.IsOpen)
                    _port.Close();
                // The port is closed but not disposed; a new one is created on the next begin.
                _port = null;
            }
        }
    }
}
