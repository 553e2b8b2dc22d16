/*
 * Wraps an IPv4 UDP socket that is bound to a fixed local endpoint and exchanges datagrams with a
 * fixed remote endpoint. Connect creates and binds the socket and sizes two reusable buffers from
 * the socket's own buffer sizes. Send and both Receive overloads need a prior Connect and share
 * those buffers. Disconnect closes the socket and drops the buffers. _socket being non-null is the
 * only connected state, so calling Connect or Disconnect twice in a row throws. I/O errors are
 * logged and rethrown wrapped in InnerException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace abc_2_run.Communication
{
    class UdpConnection : IConnection
    {
        #region Fields

        /// <summary>
        /// Fixed at construction and used for every Bind, SendTo and sender comparison; they stay
        /// the same across Connect and Disconnect cycles.
        /// </summary>
        IPEndPoint _localIPEndPoint;
        IPEndPoint _remoteIPEndPoint;
        /// <summary>
        /// May be null, in which case logDebug and logError do nothing.
        /// </summary>
        ILogger _logger;

        Socket _socket;

        /// <summary>
        /// Created in Connect and set to null again in Disconnect; every Send and Receive call
        /// reuses them instead of allocating per datagram.
        /// </summary>
        byte[] _sendBuffer;
        byte[] _reseiveBuffer;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Read from the live socket, not the stored fields, so after binding to port 0 this shows
        /// the port the OS actually assigned; null while disconnected.
        /// </summary>
        internal IPEndPoint SocketLocaIpEndPoint => _socket != null ? _socket.LocalEndPoint as IPEndPoint : null;
        internal IPEndPoint SocketRemoteIpEndPoint => _socket != null ? _socket.RemoteEndPoint as IPEndPoint : null;

        #endregion Properties

        #region Constructors

        public UdpConnection(IPEndPoint localIPEndPoint, IPEndPoint remoteIPEndPoint, ILogger logger = null)
        {
            if (localIPEndPoint == null) throw new ArgumentNullException(nameof(localIPEndPoint));
            if (remoteIPEndPoint == null) throw new ArgumentNullException(nameof(remoteIPEndPoint));

            _localIPEndPoint = localIPEndPoint;
            _remoteIPEndPoint = remoteIPEndPoint;
            _logger = logger;

            _socket = null;
            _sendBuffer = null;
            _reseiveBuffer = null;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// True from a successful Connect until Disconnect; UDP has no handshake, so this says
        /// nothing about whether the remote side is reachable.
        /// </summary>
        public bool IsConnected => _socket != null;

        #endregion Properties

        #region Methods

        public void Connect()
        {
            if (_socket != null)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" CONNECT: AlredyConnectedException");
                throw new AlredyConnectedException();
            }

            try
            {
                // The family is fixed to IPv4, so an IPv6 local endpoint makes Bind throw, which
                // the catch below wraps.
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                _socket.EnableBroadcast = _remoteIPEndPoint.Address.Equals(IPAddress.Broadcast);

                _socket.Bind(_localIPEndPoint);

                // The buffer sizes follow the OS defaults of the new socket, and they cap how much
                // a single Send transmits and a single Receive returns.
                _sendBuffer = new byte[_socket.SendBufferSize];
                _reseiveBuffer = new byte[_socket.ReceiveBufferSize];

                logDebug(() => $"UDP \"{_localIPEndPoint}\" => \"{_remoteIPEndPoint}\" CONNECT");
            }
            catch (Exception ex)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" CONNECT : InnerException: {ex.ToString()}");
                // Any socket failure, such as the local endpoint already being in use, is wrapped
                // in InnerException. A failed Bind closes and clears _socket, so IsConnected reports
                // false and Connect can be called again.
                _socket?.Close();
                _socket = null;
                _sendBuffer = null;
                _reseiveBuffer = null;
                throw new InnerException(ex);
            }
        }

        public void Disconnect()
        {
            if (_socket == null)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" DISCONNECT: AlredyDisconnectedException");
                throw new AlredyDisconnectedException();
            }

            // Clearing the fields after Close makes IsConnected false and lets a later Connect
            // build a fresh socket and buffers.
            _socket.Close();

            _socket = null;

            _sendBuffer = null;
            _reseiveBuffer = null;

            logDebug(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" DISCONNECT");
        }

        public void Send(List<byte> data)
        {
            if (data == null)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" SEND: ArgumentNullException \"data\"");
                throw new ArgumentNullException(nameof(data));
            }

            if (_socket == null)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" RECEIVE: NoConnectionException");
                throw new NoConnectionException();
            }

            // Only a prefix that fits the send buffer goes out, as one datagram. For example, with
            // an 8192-byte buffer a 10000-byte list sends its first 8192 bytes, while the debug
            // log still prints all of data. An empty list sends a zero-length datagram.
            var sendSize = Math.Min(_sendBuffer.Length, data.Count);
            data.CopyTo(0, _sendBuffer, 0, sendSize);

            try
            {
                // SendTo is used because the socket is never connected, so each datagram is
                // addressed to _remoteIPEndPoint explicitly.
                _socket.SendTo(_sendBuffer, sendSize, SocketFlags.None, _remoteIPEndPoint);

                logDebug(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" SEND [{string.Join(" ", data.Select(x => "0x" + x.ToString("X2")))}]");
            }
            catch (Exception ex)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" SEND [{string.Join(" ", data.Select(x => "0x" + x.ToString("X2")))}]: InnerException: {ex}");
                throw new InnerException(ex);
            }
        }

        /// <summary>
        /// A non-blocking poll that reads at most one datagram per call and returns an empty list
        /// when there is nothing to hand back.
        /// </summary>
        public List<byte> Receive()
        {
            if (_socket == null)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" RECEIVE: NoConnectionException");
                throw new NoConnectionException();
            }

            try
            {
                // Checking Available first keeps ReceiveFrom from blocking, so an empty queue
                // yields an empty list at once.
                if (_socket.Available > 0)
                {
                    EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
                    var receiveSize = _socket.ReceiveFrom(_reseiveBuffer, _reseiveBuffer.Length, SocketFlags.None, ref endPoint);
                    // IPEndPoint equality compares both address and port. A datagram from any
                    // other sender is still taken off the queue but then dropped, and the caller
                    // gets the same empty list as when nothing was pending.
                    if (_remoteIPEndPoint.Equals(endPoint))
                    {
                        var result = _reseiveBuffer.Take(receiveSize).ToList();

                        logDebug(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" RECEIVE [{string.Join(" ", result.Select(x => "0x" + x.ToString("X2")))}]");

                        return result;
                    }
                }

                return new List<byte>();
            }
            catch (Exception ex)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" RECEIVE: InnerException: {ex}");
                throw new InnerException(ex);
            }
        }

        /// <summary>
        /// Unlike the other overload, this one accepts a datagram from any sender and reports that
        /// sender through remoteIPEndPoint, which is null when nothing was queued.
        /// </summary>
        public List<byte> Receive(out IPEndPoint remoteIPEndPoint)
        {
            if (_socket == null)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" RECEIVE: NoConnectionException");
                throw new NoConnectionException();
            }

            try
            {
                if (_socket.Available > 0)
                {
                    EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
                    var receiveSize = _socket.ReceiveFrom(_reseiveBuffer, _reseiveBuffer.Length, SocketFlags.None, ref endPoint);

                    var result = _reseiveBuffer.Take(receiveSize).ToList();

                    logDebug(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" RECEIVE FROM \"{endPoint}\" [{string.Join(" ", result.Select(x => "0x" + x.ToString("X2")))}]");

                    remoteIPEndPoint = (IPEndPoint)endPoint;
                    return result;
                }

                remoteIPEndPoint = null;

                return new List<byte>();
            }
            catch (Exception ex)
            {
                logError(() => $"UDP \"{_localIPEndPoint} => {_remoteIPEndPoint}\" RECEIVE: InnerException: {ex}");
                throw new InnerException(ex);
            }
        }

        #endregion Methods

        #region Logs

        /// <summary>
        /// Taking a Func means the formatted message, including the hex dump of payloads, is built
        /// only when a logger exists.
        /// </summary>
        private void logDebug(Func<string> func)
        {
            if (_logger != null) _logger.Debug(func);
        }

        private void logError(Func<string> func)
        {
            if (_logger != null) _logger.Error(func);
        }

        #endregion Logs
    }
}
