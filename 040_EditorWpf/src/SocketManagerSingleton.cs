/*
 * Keeps one lazily created TCP client that connects to the loopback address on port 32881. Start
 * runs the blocking connect on a new thread, raises OnConnected and begins an asynchronous receive
 * loop. Each receive is decoded as ASCII and raised as one OnCommandReceived event; there is no
 * framing, so message boundaries are not preserved. A connect failure, peer close or exception
 * raises OnDisconnected. Send writes ASCII text only while the connected flag is set. All events
 * fire on the worker thread or on receive-callback threads, never on the UI thread.
 */
using System;
using System.Net.Sockets;

namespace EditorWpf
{
    /// <summary>
    /// Carries the text of one received chunk, not necessarily one whole message.
    /// </summary>
    class CommandArgs : EventArgs
    {
        internal string Command { get; private set; }
        internal CommandArgs(string command)
        {
            Command = command;
        }
    }

    class SocketManagerSingleton
    {
        private static SocketManagerSingleton _instance;
        internal event EventHandler OnConnected;
        internal event EventHandler OnDisconnected;
        internal event EventHandler<CommandArgs> OnCommandReceived;
        private System.Net.Sockets.Socket _socket;
        private System.Threading.Thread _socketThread;

        private bool _connected;

        /// <summary>
        /// Reused by every receive, so each OnCommandReceived chunk holds at most 2048 characters.
        /// </summary>
        private byte[] _buffer;

        private SocketManagerSingleton()
        {
            _connected = false;
            _buffer = new byte[2048];
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }
        /// <summary>
        /// Does nothing if a worker thread already exists, and recreates the socket if Stop had
        /// cleared it.
        /// </summary>
        internal void Start()
        {
            if (_socketThread == null)
            {
                if (_socket == null)
                {
                    _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
                _socketThread = new System.Threading.Thread(socketThread);
                _socketThread.Start();
            }
        }
        /// <summary>
        /// Clears the flag first so that Send stops writing. The socket is disposed and cleared
        /// only if it is connected, and the join waits at most one second.
        /// </summary>
        internal void Stop()
        {
            _connected = false;
            if (_socketThread != null)
            {
                if (_socket.Connected)
                {
                    _socket.Dispose();
                    _socket = null;
                }
                _socketThread.Join(1000);
                _socketThread = null;
            }
        }

        /// <summary>
        /// Runs as an async socket callback, not on the UI thread, so handlers must marshal UI work
        /// themselves. Receiving zero bytes means the peer closed: it clears the connected flag,
        /// raises OnDisconnected and posts no further receive. Any exception, including one thrown
        /// by a handler, is reported as OnDisconnected.
        /// </summary>
        private void onDataReceived(IAsyncResult e)
        {
            try
            {
                if (_socket == null)
                {
                    return;
                }
                // Returns the number of bytes read; zero means the peer closed the connection.
                int end = _socket.EndReceive(e);
                if (end == 0)
                {
                    _connected = false;
                    if (OnDisconnected != null)
                    {
                        OnDisconnected(this, new EventArgs());
                    }
                    return;
                }
                if (OnCommandReceived != null)
                {
                    // The handler runs synchronously before the next BeginReceive. Chunks
                    // therefore arrive in order, and the shared buffer is not overwritten while a
                    // handler is reading it.
                    OnCommandReceived(this, new CommandArgs(System.Text.Encoding.ASCII.GetString(_buffer, 0, end)));
                }
                // Re-arms the loop; each callback posts exactly one further receive unless it
                // returned or threw earlier.
                _socket.BeginReceive(_buffer, 0, _buffer.Length, SocketFlags.None, new AsyncCallback(onDataReceived), _socket);
            }
            catch
            {
                if (OnDisconnected != null)
                {
                    OnDisconnected(this, new EventArgs());
                }
            }

        }

        /// <summary>
        /// Body of the worker thread: it blocks on Connect, and on failure reports OnDisconnected
        /// and ends without receiving.
        /// </summary>
        private void socketThread()
        {
            try
            {
                _socket.Connect(new System.Net.IPEndPoint(System.Net.IPAddress.Parse("127.0.0.1"), 32881));

            }
            catch
            {
                if (OnDisconnected != null)
                {
                    OnDisconnected(this, new EventArgs());
                }
                return;
            }
            // Set before OnConnected so that a handler calling Send, as App does, is not dropped.
            _connected = true;
            if (OnConnected != null)
            {
                OnConnected(this, new EventArgs());
            }
            // The thread ends after posting the first receive; the loop then continues through
            // onDataReceived callbacks.
            _socket.BeginReceive(_buffer, 0, _buffer.Length, SocketFlags.None, new AsyncCallback(onDataReceived), _socket);
        }

        /// <summary>
        /// Silently drops data while not connected. Characters outside ASCII are encoded as '?'.
        /// </summary>
        internal void Send(string data)
        {
            if (_connected)
            {
                _socket.Send(System.Text.Encoding.ASCII.GetBytes(data));
            }
        }

        /// <summary>
        /// Creates the instance on first call; later calls return the same object.
        /// </summary>
        internal static SocketManagerSingleton Get()
        {
            if (_instance == null)
            {
                _instance = new SocketManagerSingleton();
            }
            return _instance;
        }
    }
}
