/*
 * Listens on one TCP port on all interfaces and runs a reading task per accepted connection,
 * passing each parsed packet to the manager. Binding is retried every second, reporting only the
 * first failure of a run. Start always stops any previous run; Stop cancels the shared token,
 * which closes the listener and all client streams, then waits for every task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.run {
    internal sealed class TCPWorker : Worker {
        private CancellationTokenSource _cts = null;
        private Task _listenerTask = null;
        private ConcurrentDictionary<IPEndPoint, Task> _tcpWorkers = null;

        internal TCPWorker(ushort port, IRLSManager manager) : base(port, manager) { }

        internal override void Start() {
            // Stopping first lets Start act as a restart without leaving the previous listener
            // bound to the port.
            Stop();
            _cts = new CancellationTokenSource();
            _tcpWorkers = new ConcurrentDictionary<IPEndPoint, Task>();
            _listenerTask = listenerTask(_cts.Token);
        }

        /// <summary>
        /// Blocks the caller until the listener and every stored connection task have ended.
        /// </summary>
        internal override void Stop() {
            _cts?.Cancel();
            _listenerTask?.Wait();
            if(_tcpWorkers != null) {
                Task.WaitAll(_tcpWorkers.Values.ToArray());
            }
            _tcpWorkers = null;
            _cts = null;
            _listenerTask = null;
        }

        private async Task listenerTask(CancellationToken token) {
            // Reset after each successful bind, so only the first failure of each outage is
            // reported.
            bool firstTry = true;
            while(!token.IsCancellationRequested) {
                TcpListener listener = new TcpListener(new IPEndPoint(IPAddress.Any, _port));
                try {
                    listener.Start();
                } catch(Exception ex) {
                    if(firstTry) {
                        firstTry = false;
                        _manager.ProcessFailure(new IPEndPoint(IPAddress.Any, _port), ex);
                    }
                    // As UDPWorker: the bind is retried every second.
                    try { await Task.Delay(1000, token); } catch(TaskCanceledException) { return; }
                    continue;
                }
                firstTry = true;
                // Cancellation stops the listener, which makes the pending accept fail and ends
                // the loop through one of the catch blocks.
                token.Register(() => listener.Stop());
                while(!token.IsCancellationRequested) {
                    try {
                        var client = await listener.AcceptTcpClientAsync();
                        if(client != null) {
                            var remoteEP = client.Client.RemoteEndPoint as IPEndPoint;
                            // A task already stored for the same remote address and port is only
                            // dropped from the dictionary, not stopped; the new connection's task
                            // replaces it.
                            if(_tcpWorkers.TryGetValue(remoteEP, out var oldTask)) {
                                var complete = oldTask.IsCompleted;
                                _tcpWorkers.TryRemove(remoteEP, out var task);
                            }
                            // The client's own port is replaced by the listening port, because
                            // OptexRoot finds the sensor by address and configured port.
                            _tcpWorkers.TryAdd(remoteEP, tcpWorker(client.GetStream(), new IPEndPoint(remoteEP.Address, _port), token));
                        }
                    } catch(ObjectDisposedException) {
                        return;
                    } catch(Exception ex) {
                        // Any other accept error is reported and ends the listener for good; the
                        // outer loop does not rebind.
                        _manager.ProcessFailure(listener.LocalEndpoint as IPEndPoint, ex);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Each read is parsed on its own from offset 0 of a 1024-byte buffer, with nothing carried
        /// over between reads.
        /// </summary>
        private async Task tcpWorker(NetworkStream stream, IPEndPoint endpoint, CancellationToken token) {
            using(var reg = token.Register(() => stream.Close()))
            {
                var buffer = new byte[1024];
                while(!token.IsCancellationRequested) {
                    try {
                        var count = await stream.ReadAsync(buffer, 0, buffer.Length);
                        // Zero bytes means the peer closed the connection.
                        if(count == 0) {
                            return;
                        }
                        if(OptexPacket.TryParse(buffer, count, out var pack)) {
                            _manager.ProcessPacket(endpoint, pack);
                        }
                    } catch(IOException) {
                        // A reset or broken connection fails every later read as well.
                        return;
                    } catch(ObjectDisposedException) {
                        return;
                    }
                }
            }
        }
    }
}
