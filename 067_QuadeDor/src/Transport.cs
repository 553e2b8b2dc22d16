/*
 * Keeps a TCP connection to one IPv4 address and raises OnResponse for each block of received
 * bytes. Connect stores the address and starts a background thread that retries until a socket
 * connects, then arms an asynchronous receive that re-arms itself after each event. A zero-byte
 * read or any receive or send error calls reconnect, which starts a new connect thread only when
 * none is alive. Dispose sets a flag that ends the retry loop and releases the socket.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace QuadeDor
{
    class Transport : IDisposable
    {
        internal event EventHandler<ResponseArgs> OnResponse;

        #region const
        /// <summary>
        /// One read returns at most this many bytes; no framing is done, so an event may hold part
        /// of a message or several.
        /// </summary>
        private const int BUFFER_ZIZE = 512;
        #endregion

        #region private filds
        /// <summary>
        /// Reused by every read; the bytes are copied out before the next receive is armed.
        /// </summary>
        private byte[] _buffer;
        private Thread _connect;
        private volatile string _ip;
        /// <summary>
        /// Checked before each connect attempt; once set, no new socket is made.
        /// </summary>
        private volatile bool _isDisposed;
        private volatile int _port;
        private Socket _workSocket;
        #endregion

        #region interface

        internal Transport()
        {
            _buffer = new byte[BUFFER_ZIZE];
            _ip = string.Empty;
        }

        public void Dispose()
        {
            // Set first so that the receive failure caused by disposing the socket starts a thread
            // that exits at once.
            _isDisposed = true;

            if (_workSocket != null)
            {
                _workSocket.Dispose();
            }
        }

        internal void Close()
        {
            Dispose();
        }

        internal void Connect(string ip, int port)
        {
            // Set before reconnect because the connect thread reads them; the call returns before
            // the connection is made.
            _port = port;
            _ip = ip;
            reconnect();
        }

        /// <summary>
        /// Locks the instance so concurrent sends do not interleave on the socket.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal bool TrySend(Message sendCommand)
        {
            try
            {
                if (_workSocket != null && _workSocket.Connected)
                {
                    sendCommand.ToArrayByte();

                    _workSocket.Send(sendCommand.ToArrayByte());

                    return true;
                }
            }
            catch (Exception ex)
            {
                // A send failure restarts the connect loop; with no connected socket, false is
                // returned without one.
                reconnect();
                Trace.WriteLine(string.Format("transport: SendAndRecive: {0}", ex.Message));
            }
            return false;
        }
        #endregion

        #region private

        private void reconnect()
        {
            if (_connect == null || !_connect.IsAlive)
            {
                _connect = new Thread(start) { IsBackground = true };
                _connect.Start();
            }
        }

        private void start()
        {
            // Retries a socket error until the connection succeeds or the transport is disposed.
            while (!_isDisposed)
            {
                try
                {
                    Thread.Sleep(10);
                    if (_workSocket != null)
                    {
                        _workSocket.Shutdown(SocketShutdown.Both);
                        _workSocket.Dispose();
                        _workSocket = null;
                    }
                    _workSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    _workSocket.Connect(IPAddress.Parse(_ip), _port);

                    // тоже самое что и receive;
                    _workSocket.BeginReceive(_buffer, 0, BUFFER_ZIZE, SocketFlags.None,
                        new AsyncCallback(dataReceivedHandler), _workSocket);
                    break;
                }
                catch (SocketException ex)
                {
                    _workSocket = null;

                    Trace.WriteLine(string.Format("Transport: start: {0}", ex.Message));

                    // Failed attempts repeat about every 110 ms (10 ms before, 100 ms after) until
                    // one succeeds or Dispose is called.
                    Thread.Sleep(100);

                }
                catch (Exception ex)
                {
                    // Any other error, such as a malformed address or a disposed socket, ends the
                    // connect loop.
                    Trace.WriteLine(string.Format("Transport: start: {0}", ex.Message));
                    break;
                }
            }
        }

        private void dataReceivedHandler(IAsyncResult result)
        {
            try
            {
                var s = (Socket)result.AsyncState;
                var read = s.EndReceive(result);

                if (read > 0)
                {
                    // Copies only the bytes read, e.g. 20 of 512, so the handler's array survives
                    // the next read.
                    var respCommand = _buffer.Take(read).ToArray();

                    var handler = OnResponse;
                    if (handler != null)
                    {
                        // An exception from a subscriber or from building the Message reaches the
                        // catch below and forces a reconnect.
                        handler(this, new ResponseArgs(respCommand));
                    }
                }
                else
                {
                    // Zero bytes means the peer closed; the receive is not re-armed.
                    reconnect();
                    return;
                }
                // маленькая рекурсия
                s.BeginReceive(_buffer, 0, _buffer.Length, SocketFlags.None,
                    new AsyncCallback(dataReceivedHandler), _workSocket);
            }

            catch (Exception ex)
            {
                reconnect();
                Trace.WriteLine(string.Format("Transport.dataReceivedHandler: {0}", ex.Message));
            }
        }
        #endregion
    }
}
