/*
 * Runs a TCP listener and a UDP listener on the given endpoints, parses incoming packets and hands
 * them to registered Device controllers matched by IMEI. Work starts both listeners as
 * fire-and-forget loops that share one cancellation token, and Stop cancels that token. Each
 * accepted TCP connection gets a TCPRemoteWorker that reads an IMEI handshake first, then
 * length-framed AVL packets. A UDP datagram carries its own IMEI. Every parsed packet is
 * acknowledged to the sender before it is passed to the matching controller, if one is registered.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Protocol;

namespace QuadeDor
{
    internal class JalterexTransport
    {
        /// <summary>
        /// Replaced on each Work call. Its token is shared by both listeners and every TCP worker,
        /// so one Cancel stops all of them.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// Only the keys are used for lookup, by IMEI on every packet. Values are always added as
        /// false.
        /// </summary>
        private ConcurrentDictionary<Device, bool> _controllers;

        private volatile bool _tcpReady;
        /// <summary>
        /// Entries are added on accept and removed either by the worker's Closed callback or when a
        /// newer connection with the same IMEI evicts them.
        /// </summary>
        private ConcurrentDictionary<TcpClient, TCPRemoteWorker> _tcpClients;
        internal event EventHandler<ChannelArgs> OnChannelFailed;
        internal event EventHandler<ChannelArgs> OnChannelOpened;

        private volatile bool _udpReady;
        /// <summary>
        /// Holds the first endpoint seen for each IMEI. A later endpoint change is only logged and
        /// does not replace the entry.
        /// </summary>
        private ConcurrentDictionary<string, IPEndPoint> _udpClients;

        /// <summary>
        /// True while at least one listener is bound. Each flag is cleared in its listener's
        /// finally block.
        /// </summary>
        internal bool IsReady => _tcpReady || _udpReady;

        internal JalterexTransport()
        {
            _tcpClients = new ConcurrentDictionary<TcpClient, TCPRemoteWorker>();
            _udpClients = new ConcurrentDictionary<string, IPEndPoint>();
            _controllers = new ConcurrentDictionary<Device, bool>();

            _tcpReady = false;
            _udpReady = false;
        }

        internal IReadOnlyList<string> GetAllConnectedDevices()
        {
            // Connections that have not yet finished the IMEI handshake still have an empty IMEI
            // and are left out. The result is a snapshot list.
            return _tcpClients.Where(c => !String.IsNullOrWhiteSpace(c.Value.IMEI)).Select(c => c.Value.IMEI).ToList();
        }

        internal void AddController(Device controller)
        {
            // When nothing matches, FirstOrDefault on the dictionary returns a default pair whose
            // Key is null, so the controller is only added when absent.
            var device = _controllers.FirstOrDefault(c => c.Key == controller);
            if (device.Key == null)
            {
                _controllers.TryAdd(controller, false);
            }
        }
        internal void RemoveController(Device controller)
        {
            var device = _controllers.FirstOrDefault(c => c.Key == controller);
            if (device.Key != null)
            {
                _controllers.TryRemove(device.Key, out bool _);
            }
        }

        internal void Stop()
        {
            // Cancellation reaches the pending accept and receive calls through the registered
            // Stop and Close callbacks. This method does not wait for the loops to finish.
            _cts?.Cancel();
            _cts = null;
        }

        internal void Work(IPEndPoint tcpLocalEP, IPEndPoint udpLocalEP)
        {
            // Any earlier run is cancelled first, so calling Work twice does not leave old
            // listeners bound. A null endpoint skips that channel.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            if (tcpLocalEP != null) listenTCP(tcpLocalEP, _cts.Token);
            if (udpLocalEP != null) listenUDP(udpLocalEP, _cts.Token);
        }

        private void processChannelFailed(string info)
        {
            // The event is raised first, and then every registered controller is told the link is
            // lost.
            OnChannelFailed.Raise(this, new ChannelArgs(info));
            foreach (var c in _controllers.Keys)
            {
                c.ProcessLinkLost(false);
            }
        }

        private async void listenTCP(IPEndPoint localEP, CancellationToken token)
        {
            // Stays true until a bind fails. This means the 5-second wait below only applies after
            // a failed bind, while a listener that fails after a good bind rebinds at once.
            bool firstTry = true;
            TcpListener listener;
            while (!token.IsCancellationRequested)
            {
                if (!firstTry)
                {
                    try
                    {
                        await Task.Delay(5000, token);
                    }
                    catch
                    {
                        // Task.Delay throws when the token is cancelled, which ends the loop.
                        break;
                    }
                }
                try
                {
                    listener = new TcpListener(localEP);
                    listener.Start();
                    _tcpReady = true;
                    OnChannelOpened.Raise(this, new ChannelArgs($"TCP channel {localEP} opened"));
                }
                catch (SocketException ex)
                {
                    // Only the first bind failure is reported. Later failures retry silently every
                    // 5 seconds.
                    if (firstTry)
                    {
                        firstTry = false;
                        processChannelFailed($"TCP channel {localEP} failed: {ex.Message}");
                    }
                    continue;
                }
                // AcceptTcpClientAsync takes no token, so stopping the listener on cancel is what
                // interrupts it. The resulting exception is caught below, and the loop test then
                // sees the cancellation.
                var regToken = token.Register(listener.Stop);
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        TcpClient client = await listener.AcceptTcpClientAsync();
                        IPEndPoint clientEndPoint = client.Client.RemoteEndPoint as IPEndPoint;
                        Trace.WriteLine($"Jalterex server: TCP Client {clientEndPoint.Address}:{clientEndPoint.Port} accepted.");
                        TCPRemoteWorker worker = null;
                        // The worker starts as null so the lambda can capture it and skip this
                        // worker when it looks for other connections with the same IMEI.
                        worker = new TCPRemoteWorker(imei =>
                        {
                            // Runs for every parsed data packet. Any other connection already
                            // holding this IMEI is removed and closed, so only the newest
                            // connection per IMEI survives.
                            var oldClient = _tcpClients.FirstOrDefault(c => c.Value != worker && c.Value.IMEI == imei);
                            if (oldClient.Key != null && _tcpClients.TryRemove(oldClient.Key, out TCPRemoteWorker w))
                            {
                                oldClient.Key.Close();
                            }
                            return _controllers.FirstOrDefault(c => c.Key.IMEI == imei).Key;
                        });
                        // TryRemove guards the Close, so a connection already removed by eviction
                        // is not handled twice.
                        worker.Closed = () => { if (_tcpClients.TryRemove(client, out TCPRemoteWorker _)) client.Close(); };
                        _tcpClients.TryAdd(client, worker);
                        // Not awaited, so the accept loop goes straight back to waiting for the
                        // next client.
                        worker.Work(client.GetStream(), token);
                    }
                    continue;
                }
                catch (SocketException)
                {
                    Trace.WriteLine("Jalterex server: TCP listener socket exception");
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    Trace.WriteLine("Jalterex server: TCP listener disposed exception");
                    continue;
                }
                catch (OperationCanceledException)
                {
                    Trace.WriteLine("Jalterex server: TCP listener operation canceled exception");
                    continue;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Jalterex server: TCP listener unexpected exception: " + ex.Message);
                    continue;
                }
                finally
                {
                    // Runs on every exit path, including cancellation, so the listener is stopped
                    // and the registration released before any rebind.
                    _tcpReady = false;
                    regToken.Dispose();
                    listener.Stop();
                }                
            }
        }

        private class TCPRemoteWorker
        {
            private Func<string, Device> _findDeviceFunc;

            internal string IMEI { get; private set; }

            internal Action Closed { get; set; }

            internal TCPRemoteWorker(Func<string, Device> findDeviceFunc)
            {
                IMEI = String.Empty;
                _findDeviceFunc = findDeviceFunc;
            }
            internal async void Work(NetworkStream stream, CancellationToken ct)
            {
                try
                {
                    // Each read takes at most this many bytes. Larger packets are assembled in
                    // pending across several reads.
                    byte[] buffer = new byte[1460];
                    // Bytes are kept until a whole packet is in: after the IMEI, a data packet is
                    // its data length (bytes 4-7) plus the 8 header and 4 CRC bytes long; bytes
                    // past it stay for the next pass.
                    var pending = new List<byte>();
                    // Before the IMEI is known, everything buffered counts as one packet.
                    // Afterwards, fewer than 8 bytes returns int.MaxValue to force another read.
                    // The size is summed as a long and clamped, so a huge length field cannot
                    // overflow. Example: a length field of 256 gives 268 bytes; with 300 bytes
                    // pending, 268 are taken and 32 stay.
                    Func<int> packetSize = () => String.IsNullOrWhiteSpace(IMEI) ? pending.Count
                        : pending.Count < 8 ? int.MaxValue
                        : (int)Math.Min(pending.GetRange(0, 8).ToArray().GetUInt32Reversed(4) + 12L, int.MaxValue);
                    while (!ct.IsCancellationRequested)
                    {
                        int size = packetSize();
                        // A read happens only when the buffer is empty or holds a partial packet.
                        // If one read delivered two packets, the second is handled without reading
                        // again.
                        if (pending.Count == 0 || size > pending.Count)
                        {
                            int nBytes = await stream.ReadAsync(buffer, 0, buffer.Length, ct);
                            // Zero bytes means the peer closed the stream. Leaving the loop runs
                            // Closed in the finally block.
                            if (nBytes == 0) break;
                            pending.AddRange(buffer.Take(nBytes));
                            size = packetSize();
                            if (size > pending.Count) continue;
                        }
                        byte[] data = pending.Take(size).ToArray();
                        pending.RemoveRange(0, data.Length);

                        if (String.IsNullOrWhiteSpace(IMEI))
                        {
                            // If the handshake does not parse, its bytes are dropped without a
                            // reply and the worker waits for more data.
                            if (IMEIPacket.TryParse(data, out IMEIPacket imei))
                            {
                                // The IMEI is set only after the one-byte acknowledgement has been
                                // written. If the write throws, the worker ends with the IMEI
                                // still empty.
                                await stream.WriteAsync(new byte[] { 1 }, 0, 1, ct);
                                IMEI = imei.IMEI;
                                Trace.WriteLine($"Jalterex server: Client IMEI: {IMEI}.");
                            }
                        }
                        else
                        {
                            bool parsed;
                            AVLPacketOverTCP packet;
                            try
                            {
                                // ArgumentException and IndexOutOfRangeException from malformed
                                // data count as a parse failure. The packet is dropped and the
                                // connection stays open.
                                parsed = AVLPacketOverTCP.TryParse(data, out packet);
                            }
                            catch (Exception ex) when (ex is ArgumentException || ex is IndexOutOfRangeException)
                            {
                                parsed = false;
                                packet = null;
                            }
                            if (parsed)
                            {
                                // The answer is sent even when no controller is registered for
                                // this IMEI.
                                var answer = packet.CreateAnswer();
                                await stream.WriteAsync(answer, 0, answer.Length, ct);
                                var controller = _findDeviceFunc(IMEI);
                                if (controller != null)
                                {
                                    controller.ProcessAVLPacket(packet);
                                }                                
                            }
                            else
                            {
                                Trace.WriteLine("Jalterex server: Unable to parse packet!");
                            }
                        }
                    }
                }
                catch (Exception ex) when (ex is SocketException || ex is System.IO.IOException)
                {
                    // Because the method is async void, these handlers keep any exception from
                    // escaping. Every error ends the worker.
                    Trace.WriteLine("Jalterex worker: worker socket exception");
                }
                catch (ObjectDisposedException)
                {
                    Trace.WriteLine("Jalterex worker: worker disposed exception");
                }
                catch (OperationCanceledException)
                {
                    Trace.WriteLine("Jalterex worker: worker operation canceled exception");
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Jalterex worker: worker unexpected exception: " + ex.Message);
                }
                finally
                {
                    // Runs on every exit, so the connection is always removed from the map and
                    // closed.
                    Closed?.Invoke();
                }
            }
        }

        private async void listenUDP(IPEndPoint localEP, CancellationToken token)
        {
            // Uses the same bind-retry scheme as the TCP listener: report once, then retry every 5
            // seconds.
            bool firstTry = true;
            while (!token.IsCancellationRequested)
            {
                if (!firstTry)
                {
                    try
                    {
                        await Task.Delay(5000, token);
                    }
                    catch
                    {
                        break;
                    }
                }
                UdpClient server;
                try
                {
                    server = new UdpClient(localEP);
                    _udpReady = true;
                    OnChannelOpened.Raise(this, new ChannelArgs($"UDP channel {localEP} opened"));
                }
                catch (SocketException ex)
                {
                    if (firstTry)
                    {
                        firstTry = false;
                        processChannelFailed($"UDP channel {localEP} failed: {ex.Message}");
                    }
                    continue;
                }
                // ReceiveAsync takes no token, so closing the socket on cancel is what interrupts
                // it.
                var regToken = token.Register(server.Close);
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        // Each datagram is parsed on its own and needs no handshake. Datagrams
                        // that fail to parse are dropped without a trace message.
                        UdpReceiveResult result = await server.ReceiveAsync();
                        bool parsed;
                        AVLPacketOverUDP avlPacket;
                        try
                        {
                            parsed = AVLPacketOverUDP.TryParse(result.Buffer, out avlPacket);
                        }
                        catch (Exception ex) when (ex is ArgumentException || ex is IndexOutOfRangeException)
                        {
                            parsed = false;
                            avlPacket = null;
                        }
                        if (parsed)
                        {

                            var answer = avlPacket.CreateAnswer();
                            // The reply goes to the address the datagram came from. If the send
                            // throws, the outer handlers close the socket and the loop rebinds it.
                            await server.SendAsync(answer, answer.Length, result.RemoteEndPoint);

                            var client = _udpClients.FirstOrDefault(c => c.Key == avlPacket.IMEI);
                            if (client.Key == null)
                            {
                                Trace.WriteLine($"Jalterex server: UDP Client {result.RemoteEndPoint.Address}:{result.RemoteEndPoint.Port} accepted. IMEI: {avlPacket.IMEI}");
                                _udpClients[avlPacket.IMEI] = result.RemoteEndPoint;
                            }
                            else if (!client.Value.Equals(result.RemoteEndPoint))
                            {
                                // Only logged. The stored endpoint is left unchanged.
                                Trace.WriteLine($"Jalterex server: UDP Client with IMEI {avlPacket.IMEI} changed EndPoint!!! {client.Value.Address}:{client.Value.Port} -> {result.RemoteEndPoint.Address}:{result.RemoteEndPoint.Port}");
                            }

                            // Controllers are looked up by IMEI on each datagram, so one added
                            // later starts receiving packets at once.
                            var controller = _controllers.FirstOrDefault(c => c.Key.IMEI == avlPacket.IMEI).Key;
                            controller?.ProcessAVLPacket(avlPacket);                            
                        }
                    }
                    continue;
                }
                catch (SocketException)
                {
                    // Any exception, including one from a single reply send, ends this socket. The
                    // loop then rebinds, immediately if the first bind had succeeded.
                    Trace.WriteLine("Jalterex server: UDP listener socket exception");
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    Trace.WriteLine("Jalterex server: UDP listener disposed exception");
                    continue;
                }
                catch (OperationCanceledException)
                {
                    Trace.WriteLine("Jalterex server: UDP listener operation canceled exception");
                    continue;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Jalterex server: UDP listener unexpected exception: " + ex.Message);
                    continue;
                }
                finally
                {
                    // Cleared before the socket closes so IsReady stops reporting this channel
                    // while it rebinds.
                    _udpReady = false;
                    regToken.Dispose();
                    server.Close();
                }
            }
        }
    }
}
