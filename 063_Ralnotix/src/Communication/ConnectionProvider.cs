using Ralnotix.run.Properties;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ralnotix.Communication
{
    /// <summary>
    /// TCP/Ip connection provider
    /// </summary>
    internal class ConnectionProvider
    {
        /// <summary>
        /// Notice event.
        /// </summary>
        internal event NoticeEvent Notice;
        /// <summary>
        /// Connection state changed event.
        /// </summary>
        internal event ConnectionEvent StateChanged;

        /// <summary>
        /// Try to connect without cycle.
        /// </summary>
        /// <param name="address">IP address</param>
        /// <param name="port">IP port number</param>
        /// <returns>Open connection</returns>
        internal async Task<Connection> GetConnectionAsync(IPAddress address, int port, CancellationToken token)
        {
            var client = new TcpClient();
            // The token is not passed to ConnectAsync, so cancellation does not interrupt a
            // pending connect.
            await client.ConnectAsync(address, port);
            return new Connection(client.GetStream());
        }

        /// <summary>
        /// Run connection.
        /// </summary>
        /// <param name="ip">TCp/IP address</param>
        /// <param name="port">TCP/IP port number</param>
        /// <param name="token">cancellation token</param>
        internal async Task RunAsync(string ip, int port, CancellationToken token)
        {
            IPAddress address = null;
            // Only a literal address is accepted; host names fail parsing and end the run with an
            // error notice.
            if (!IPAddress.TryParse(ip, out address))
            {
                Notice.RaiseError(this, Resources.ErrorInvalidIPAddressFmt, ip);
                return;
            }
            // Port 0 passes this check.
            if (port<0 || port>65535)
            {
                Notice.RaiseError(this, Resources.ErrorInvalidIPPortFmt, port);
                return;
            }
            try
            {
                // Run connect continuously until canceled.
                await runConnectAsync(address, port, token);
            }
            catch(Exception error)
            {
                // Exceptions caused by cancellation end the run silently; only failures while
                // still active are reported.
                if(!token.IsCancellationRequested) {
                    Notice.RaiseError(this, error);
                }
            }
        }

        /// <summary>
        /// Connect and execute connection phase.
        /// </summary>
        /// <param name="address">TCP/IP address</param>
        /// <param name="port">TCP/IPport</param>
        /// <param name="token">cancellation token</param>
        private async Task runConnectAsync(IPAddress address, int port, CancellationToken token)
        {
            // Last error.
            Exception lastError = null;
            // loop until operation canceled
            while (!token.IsCancellationRequested)
            {
                Connection connection = null;
                try
                {
                    // try to connect                    
                    using (var client = new TcpClient())
                    {
                        // A failed connect throws before connection is assigned, so the catch
                        // raises no state change for it, only an error notice.
                        await client.ConnectAsync(address, port);
                        using (connection = new Connection(client.GetStream()))
                        {
                            // Cancelling disposes the connection, which ends the Alive wait and
                            // lets the loop exit through the catch or the while test.
                            using (token.Register(connection.Dispose))
                            {
                                // Notify connected.
                                StateChanged.Raise(this, connection, ConnectionState.Connected, $"{address}:{port}");
                                // Run receive datagram loop.
                                await connection.Alive;
                                // Notify disconnected.
                                StateChanged.Raise(this, connection, ConnectionState.Disconnected, $"{address}:{port}");
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // A null connection means the link was never established, so there is no
                    // Connected state to undo.
                    if (connection != null)
                    {
                        if (token.IsCancellationRequested)
                        {
                            // Notify disconnected.
                            StateChanged.Raise(this, connection, ConnectionState.Disconnected, $"{address}:{port}");
                        }
                        else
                        {
                            // Notify lost connection.
                            StateChanged.Raise(this, connection, ConnectionState.Lost, $"{address}:{port} {ex.Message}");
                        }
                    }
                    // Notify warning about error.
                    if (!token.IsCancellationRequested)
                    {
                        // Identical consecutive error messages are reported once; for example, a
                        // panel refusing every second raises one notice, not one per attempt,
                        // until a different error occurs.
                        if (lastError==null || lastError.Message!=ex.Message)
                        {
                            lastError = ex;
                            Notice.RaiseError(this, ex);
                        }
                    }
                }
                // wait 1 second before reconnect
                await Task.Delay(TimeSpan.FromSeconds(1), token);
                // Task.Delay throws on cancellation, so cancelling during the wait leaves the loop
                // by exception, which RunAsync swallows.
                connection = null;
            }
        }
    }
}
