/*
 * Keeps one TCP socket to a device and offers blocking sends plus an asynchronous receive loop.
 * Connect opens the socket from a SocketSettings value and starts the first BeginReceive.
 * receiveData copies each received chunk, raises DataReceived and starts the next receive. All
 * four paths share one lock, and Send can reconnect with the last stored settings when the link is
 * down.
 */
using log4net;
using System;
using System.Net.Sockets;

namespace QuadeDor.Misc
{
    /// <summary>
    /// Рабочий класс, осуществляющий подключение и отправку данных через сокет по TCP.
    /// </summary>
    class SocketWorker
    {
        internal delegate void DataReceivedEventHandler( byte[] data );
        internal event DataReceivedEventHandler DataReceived;

        internal SocketSettings SocketSettings { get; private set; }

        /// <summary>
        /// Guards _socket, _buffer and SocketSettings. A C# lock is reentrant, so Send can call
        /// Connect, and Connect can call Disconnect, on the same thread without deadlocking.
        /// </summary>
        object        _lock;
        Socket        _socket;
        byte[]        _buffer;
        ILog          _log;
        bool          _reconnectIfSendingFailed;

        #region Constructors

        internal SocketWorker( ILog log, int bufferLength )
        {
            _log = log;
            _lock = new object();
            _buffer = new byte[bufferLength];
            _reconnectIfSendingFailed = true;
        }

        internal SocketWorker( ILog log, int bufferLength, bool reconnectIfSendingFailed )
            : this( log, bufferLength )
        {
            _reconnectIfSendingFailed = reconnectIfSendingFailed;
        }

        #endregion //Constructors

        /// <summary>
        /// Состояние соединения.
        /// </summary>
        internal bool IsConnected
        {
            get { return _socket != null && _socket.Connected; }
        }

        /// <summary>
        /// Подключает рабочий класс к устройству.
        /// </summary>
        /// <param name="settings">Параметры подключения.</param>
        internal bool Connect( SocketSettings settings )
        {
            // Rejects an empty address or a non-positive port before the current socket is
            // touched. A default SocketSettings has a null IP, so a reconnect attempt from Send
            // before any valid Connect ends here with false.
            if (string.IsNullOrEmpty( settings.IP ) || settings.Port <= 0)
                return false;

            lock (_lock)
            {
                if (IsConnected)
                    Disconnect();

                this.SocketSettings = settings;

                try
                {
                    _socket = new Socket( this.SocketSettings.AddressFamily, this.SocketSettings.SocketType, this.SocketSettings.ProtocolType );

                    _socket.Connect( this.SocketSettings.IP, this.SocketSettings.Port );

                    // The socket itself is passed as the async state so that the callback calls
                    // EndReceive on the socket that started this receive.
                    _socket.BeginReceive( _buffer, 0, _buffer.Length, this.SocketSettings.SocketFlags, new AsyncCallback( receiveData ), _socket );
                }
                catch (Exception)
                {
                    return false;
                }

                return _socket.Connected;
            }
        }

        /// <summary>
        /// Отключает рабочий класс от устройства.
        /// </summary>
        internal void Disconnect()
        {
            lock (_lock)
            {
                if (IsConnected)
                {
                    _socket.Shutdown( SocketShutdown.Both );
                    _socket.Close( this.SocketSettings.CloseTimeout );
                }
            }
        }

        /// <summary>
        /// Отправляет данные на устройство.
        /// </summary>
        /// <param name="data">Массив байт для отправки.</param>
        /// <returns>Количество отправленных байт или код ошибки.</returns>
        internal int Send( byte[] data )
        {
            lock (_lock)
            {
                try
                {
                    // SocketConsts.ERROR (-1) means an exception while sending or reconnecting.
                    // NO_CONNECTION (-2) means there is no link and reconnecting is disabled or
                    // failed. Any non-negative result is the number of bytes sent.
                    if (IsConnected)
                        return _socket.Send(data);
                    else if (_reconnectIfSendingFailed && Connect(this.SocketSettings))
                        return _socket.Send(data);
                    else 
                        return SocketConsts.NO_CONNECTION;
                }
                catch (Exception)
                {
                    return SocketConsts.ERROR;
                }
            }
        }

        /// <summary>
        /// Метод, принимающий данные.
        /// </summary>
        /// <param name="ar">Примаемые данные.</param>
        private void receiveData( IAsyncResult ar )
        {
            lock (_lock)
            {
                try
                {
                    var asyncSocket = ar.AsyncState as Socket;

                    if (asyncSocket == null) return;

                    var bytesReceiveCount = asyncSocket.EndReceive(ar);

                    // A zero count means the remote side closed the connection, so the loop stops
                    // without starting another receive.
                    if (bytesReceiveCount > 0)
                    {
                        // Only the received bytes go into a new array, so handlers get an
                        // exact-length copy that the next receive into _buffer cannot overwrite.
                        var buffer = new byte[bytesReceiveCount];

                        Array.Copy(_buffer, buffer, bytesReceiveCount);

                        // Handlers run while the lock is held, so Send, Connect or Disconnect
                        // called from other threads wait until the handlers return.
                        if (DataReceived != null) DataReceived(buffer);
                        
                        _socket.BeginReceive(_buffer, 0, _buffer.Length, this.SocketSettings.SocketFlags, new AsyncCallback(receiveData), asyncSocket);
                    }
                }
                catch (Exception ex)
                {
                    _log?.Error( "Receiving data from the socket failed; the receive loop has stopped.", ex );
                }
            }
        }
    }
}
