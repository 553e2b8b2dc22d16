/*
 * Opens a TCP socket to a device, then signs in to its HTTP API, and returns both together as one
 * ConnectedClient. Autenticate drives the flow: it retries Connection.Connect once a second until
 * the socket connects or the token is cancelled, then calls signIn. signIn sends the login and the
 * MD5 hex of the password to LoginGet and puts the returned token into a bearer header. Progress
 * goes out through two events: OnConnection carries resource messages, and OnConnected reports
 * whether the socket came up. Connection guards its socket with a lock so Connect and Disconnect
 * do not interleave.
 */
using evrito.run.Notices;
using evrito.run.Properties;
using IO.Swagger.Api;
using IO.Swagger.Client;
using IO.Swagger.Model;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace evrito.run.Transport
{
    internal class Authentication
    {
        /// <summary>
        /// Receives the progress text that sendAuthEvent passes on.
        /// </summary>
        internal event Action<string> OnConnection;
        /// <summary>
        /// Tuple items are: whether the socket connected, the transport error text (empty on
        /// success), and the silent flag passed to Autenticate (always false on a failure).
        /// </summary>
        internal event Action<Tuple<bool, string, bool>> OnConnected;

        private string _login;
        private string _pass;
        private int _port;
        private string _ip;

        internal Authentication(string ip, int port, string login, string pass)
        {
            // A port of zero passes this check, but Connection.Connect rejects any port of zero or
            // below, so such a port would make Autenticate retry until cancelled.
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(login) || string.IsNullOrEmpty(pass) || port < 0)
            {
                throw new ArgumentException("Authentication arguments error.");
            }
            _ip = ip; _port = port; _login = login; _pass = pass;
        }

        internal async Task<ConnectedClient> Autenticate(CancellationToken token, bool silent)
        {
            // Yields so the caller gets the Task back before the first blocking connect attempt
            // runs.
            await Task.Yield();
            // Makes sure a connect failure is reported through OnConnected only on the first
            // failed attempt, not on every retry.
            bool parametersMissingError = false;
            Connection connection = new Connection();

            // Silent runs skip the start and success messages; the failure message is still sent.
            if (!silent)
            {
                sendAuthEvent(Resources.TryToConnect);
            }

            while (!connection.IsConnected && !token.IsCancellationRequested)
            {
                // The 5000 is stored as the close timeout that Disconnect uses, not as a connect
                // timeout.
                connection.Connect(_ip, _port, 5000, AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp, SocketFlags.None);
                if (!connection.IsConnected && !parametersMissingError)
                {
                    OnConnected?.Invoke(new Tuple<bool, string, bool>(false, connection.GetTransportError, false));
                    parametersMissingError = true;
                }
                else if (connection.IsConnected)
                {
                    OnConnected?.Invoke(new Tuple<bool, string, bool>(true, string.Empty, silent));

                    // A sign-in failure is final: it returns null at once instead of retrying,
                    // unlike a socket failure.
                    ConnectedClient connectedClient = this.signIn(_login, _pass, _ip, connection);

                    if (connectedClient != null && !silent) sendAuthEvent(Resources.AuthenticationSuccess);
                    else if (connectedClient == null)
                    {
                        sendAuthEvent(Resources.AuthenticationFailed);
                        return null;
                    }
                    return connectedClient;
                }

                if (!connection.IsConnected)
                {
                    // Waits one second between attempts; the token is checked again only after the
                    // sleep.
                    Thread.Sleep(1000);
                }
            }
            // Reached only when the token was cancelled before a connection came up.
            return null;
        }

        private void sendAuthEvent(string mess)
        {
            this.OnConnection?.Invoke(mess);
        }

        private ConnectedClient signIn(string login, string pass, string ip, Connection connection)
        {
            try
            {
                string hashPass = makeMd5(pass);
                Configuration config = new Configuration()
                {
                    BasePath = $"http://{ip}/api/v1",
                };

                AuthApi authApi = new AuthApi(config);

                // Any exception, whether from the request or from a rejected login, goes to the
                // catch and yields null.
                Token t = authApi.LoginGet(login, hashPass);

                config.AccessToken = t._Token;
                // The token is set both as AccessToken and as an explicit Authorization header, so
                // every request made through this configuration carries it.
                config.AddDefaultHeader("Authorization", $"Bearer {t._Token}");

                return new ConnectedClient(new ApiClient(config), connection);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Encodes the password as ASCII, so any non-ASCII character hashes as '?'. The 16 digest
        /// bytes become 32 uppercase hex characters; for example, byte 0x0A appends "0A".
        /// </summary>
        internal static string makeMd5(string pass)
        {
            byte[] passToHash = ASCIIEncoding.ASCII.GetBytes(pass);
            byte[] hashedBytes = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(passToHash);

            StringBuilder stringBuilder = new StringBuilder(hashedBytes.Length);

            for (int i = 0; i < hashedBytes.Length; i++)
            {
                stringBuilder.Append(hashedBytes[i].ToString("X2"));
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Pairs the authenticated API client with the socket connection it was obtained over.
    /// </summary>
    internal class ConnectedClient
    {
        internal ApiClient Client { get; private set; }
        internal Connection Connection { get; private set; }

        internal ConnectedClient(ApiClient client, Connection connection)
        {
            this.Client = client;
            this.Connection = connection;
        }
    }

    /// <summary>
    /// Records the arguments of the last Connect call; Disconnect passes CloseTimeout to
    /// Socket.Close.
    /// </summary>
    internal struct SocketSettings
    {
        internal string IP { get; private set; }
        internal int Port { get; private set; }
        internal AddressFamily AddressFamily { get; private set; }
        internal SocketType SocketType { get; private set; }
        internal ProtocolType ProtocolType { get; private set; }
        internal SocketFlags SocketFlags { get; private set; }
        internal int CloseTimeout { get; private set; }

        internal SocketSettings(string ip, int port, int closeTimeout, AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType, SocketFlags socketFlags)
        {
            this.IP = ip;
            this.Port = port;
            this.CloseTimeout = closeTimeout;
            this.AddressFamily = addressFamily;
            this.SocketType = socketType;
            this.ProtocolType = protocolType;
            this.SocketFlags = socketFlags;
        }
    }

    /// <summary>
    /// Wraps one socket; Connect and Disconnect share _lock, so they never run at the same time on
    /// one instance.
    /// </summary>
    internal class Connection
    {
        internal delegate void DataReceivedEventHandler(byte[] data);

        private object _lock;
        private System.Net.Sockets.Socket _socket;
        internal SocketSettings SocketSettings { get; private set; }
        internal string GetTransportError { get; private set; }

        internal Connection()
        {
            _lock = new object();
        }

        /// <summary>
        /// Follows Socket.Connected, which reports the state as of the last socket operation.
        /// </summary>
        internal bool IsConnected { get { return _socket != null && _socket.Connected; } }

        internal bool Connect(
            string ip, int port,
             int timeOut = 5000,
             AddressFamily addressFamily = AddressFamily.InterNetwork,
             SocketType socketType = SocketType.Stream,
             ProtocolType protocolType = ProtocolType.Tcp,
             SocketFlags socketFlags = SocketFlags.None)
        {
            // Invalid input returns false without setting GetTransportError.
            if (string.IsNullOrEmpty(ip) || port <= 0)
            {
                return false;
            }


            lock (_lock)
            {
                // Reconnecting first shuts down the socket that is already live.
                if (IsConnected)
                {
                    this.Disconnect();
                }

                SocketSettings = new SocketSettings(ip, port, timeOut, addressFamily, socketType, protocolType, socketFlags);

                try
                {
                    // Each attempt creates a fresh socket and replaces the previous reference.
                    _socket = new System.Net.Sockets.Socket(addressFamily, socketType, protocolType);
                    _socket.Connect(ip, port);
                }
                catch(Exception ex)
                {
                    // Keeps the exception text for Autenticate to report through OnConnected.
                    GetTransportError = ex.Message;
                    return false;
                }

                return _socket.Connected;
            }
        }

        internal void Disconnect()
        {
            lock (_lock)
            {
                if (IsConnected)
                {
                    // Shuts down both directions, then Close waits up to CloseTimeout seconds for
                    // unsent data before the socket is released.
                    _socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                    _socket.Close(SocketSettings.CloseTimeout);
                    _socket.Dispose();
                }
            }
        }
    }


}
