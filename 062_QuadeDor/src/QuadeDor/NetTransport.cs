/*
 * TCP variant of Transport. doBegin reads an address and port from the connection data and starts
 * an asynchronous connect. onSocketConnected reports the result through changeChannelState, where
 * a failure also starts the base reconnect timer that calls doStop and doBegin again. The read,
 * write and data-present overrides work on the connected socket and serve the base request loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
namespace QuadeDor
{
    /// <summary>
    /// Сетевые транспортные средства
    /// </summary>
    class NetTransport : Transport
    {
        /// <summary>
        /// Порт по-умолчанию
        /// </summary>
        static readonly int DEFAULT_ETHERNET_PORT = 5000;
        /// <summary>
        /// Сокет
        /// </summary>
        private Socket _socket;
        /// <summary>
        /// Конструктор
        /// </summary>
        internal NetTransport() : base() { }
        /// <summary>
        /// Обработка результата подключения
        /// </summary>
        /// <param name="resultArgs">Результат подключения</param>
        private void processConnectResult(SocketAsyncEventArgs resultArgs)
        {
            if (resultArgs.SocketError != SocketError.Success)
                _socket.ConnectAsync(resultArgs);
            else
                changeChannelState(true);
        }
        /// <summary>
        /// Начало работы
        /// </summary>
        protected override void doBegin()
        {
            IPAddress addr;
            // Connection data must be a Tuple of IP text and port; anything else, or text that
            // does not parse as an IP address, marks the channel failed without scheduling a
            // reconnect.
            var ipAddress = _connectData as Tuple<string, UInt16>;
            if ((ipAddress == null) || !IPAddress.TryParse(ipAddress.Item1, out addr))
            {
                changeChannelState(false);
                return;
            }
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            var connArgs = new SocketAsyncEventArgs();
            connArgs.AcceptSocket = _socket;
            // Port 0 selects the default 5000.
            connArgs.RemoteEndPoint = new IPEndPoint(addr, ipAddress.Item2 == 0 ? DEFAULT_ETHERNET_PORT : ipAddress.Item2);
            connArgs.Completed += onSocketConnected;

            // ConnectAsync returns false when it completed synchronously; Completed is then not
            // raised, so the handler is called directly. An exception here marks the channel
            // failed without a reconnect.
            try { if (!_socket.ConnectAsync(connArgs)) onSocketConnected(_socket, connArgs); }
            catch (Exception) { changeChannelState(false); }
        }
        /// <summary>
        /// Подключен сокет
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Данные операции</param>
        private void onSocketConnected(object sender, SocketAsyncEventArgs e)
        {
            // A completion arriving after doStop has cleared the socket is ignored.
            if (_socket == null)
                return;

            if (e.SocketError == SocketError.Success)
                changeChannelState(true);
            else
                changeChannelState(false, true);
        }
        /// <summary>
        /// Запись данных
        /// </summary>
        /// <param name="rawData">Данные</param>
        /// <returns>Результат</returns>
        protected override bool doLowLevelWrite(byte[] rawData)
        {
            // Succeeds only if Send reports every byte written.
            return rawData.Length == _socket.Send(rawData);
        }
        /// <summary>
        /// Чтение данных
        /// </summary>
        /// <param name="buffer">Буфер данных</param>
        /// <returns>Результат</returns>
        protected override bool doLowLevelRead(out byte[] buffer)
        {
            // The buffer is sized from the bytes already queued; success means all of them were
            // received.
            buffer = new byte[_socket.Available];
            return _socket.Receive(buffer, buffer.Length, SocketFlags.None) == buffer.Length;
        }
        /// <summary>
        /// Признак наличия данных
        /// </summary>
        /// <returns>Результат</returns>
        protected override bool isLowLevelDataPresent()
        {
            return _socket.Available > 0;
        }
        /// <summary>
        /// Остановка работы
        /// </summary>
        protected override void doStop()
        {
            // Shutdown and Disconnect run only on a connected socket. Clearing the field makes
            // late connect completions be ignored, and the next doBegin creates a fresh socket.
            if (_socket != null)
            {
                if (_socket.Connected)
                {
                    _socket.Shutdown(SocketShutdown.Both);
                    _socket.Disconnect(false);
                }
                _socket.Dispose();
                _socket = null;
            }

        }
    }
}
