/*
 * Talks to the panel over TCP on two channels. DoCommandSync sends a command on a client
 * connection to the panel and reads back one reply frame, while a background task listens on a
 * local endpoint for connections the panel opens to deliver events. Open validates the addresses,
 * reconnects the client and starts that task; stopEventsPoll cancels the task and waits for it,
 * and Dispose does this before closing the client. Each event arrives as an event part and then an
 * ASCII part, which are paired before being parsed and raised through EventRecieved.
 */
using QuadeDor.Parsing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.Transport
{
    internal sealed class TCPConnection : IConnection, IDisposable
    {
        private TcpClient                  _client;
        private readonly EthernetParams    _parameters;
        private readonly byte[]            _buffer;
        private          CancellationTokenSource _eventsCts;
        private          Task              _eventsPollTask;
        public event EventHandler<GalaxyEventArgs> EventRecieved;

        public bool IsReady
        {
            get { return _client != null && _client.Connected; }
        }

        ConnectionParameters IConnection.Parameters
        {
            get { return _parameters; }
        }

        internal TCPConnection(EthernetParams parameters)
        {
            _parameters = parameters;
            _client = null;
            _buffer = new byte[1024];
            _eventsCts = null;
            _eventsPollTask = null;
        }

        private void raiseGalaxyEvent(EventPackets eventPackets)
        {
            var handler = EventRecieved;
            if (handler != null)
            {
                Parsing.Event e = Parsing.Parser.ParseEvent(eventPackets, Parsing.Parser.SiaLevel.Level_3_4);
                if (e != null)
                    handler(this, new GalaxyEventArgs(e));
            }
        }

        public Packet DoCommandSync(Packet packet)
        {
            if ((packet == null) || (!IsReady))
                return null;
            try
            {
                var stream = _client.GetStream();
                var data = packet.ToRaw();
                // A late reply to an earlier command is dropped, so it is not read as this one's.
                while (_client.Available > 0)
                    stream.Read(_buffer, 0, _buffer.Length);
                stream.Write(data, 0, data.Length);

                // Reads go on until the reply frame is whole, as its length byte gives it, so a
                // reply split across TCP segments is joined. Errors and empty replies give null.
                var reply = new List<byte>();
                do
                {
                    var bytesRead = stream.Read(_buffer, 0, _buffer.Length);
                    if (bytesRead <= 0)
                        return null;
                    reply.AddRange(_buffer.Take(bytesRead));
                } while (reply.Count < (reply[0] & 0x3F) + 3);
                var packets = Packet.Parse(reply);
                // Only the first parsed frame is returned; any exception, including a read timeout
                // from ReceiveTimeout, gives null.
                return (packets.Count > 0) ? packets.First() : null;
            }
            catch
            {
            }
            return null;
        }

        public bool Open()
        {
            if (_client != null && _client.Connected)
                return true;

            IPAddress panelIpAddress, eventsIpAddress;

            // The events port must lie in 1 to 65534 and both addresses must parse as IP
            // addresses, or Open fails before touching the current connection.
            if ((_parameters.EventsPort <= 0) || (_parameters.EventsPort >= 65535) ||
                !IPAddress.TryParse(_parameters.PanelIP, out panelIpAddress) ||
                !IPAddress.TryParse(_parameters.EventsIP, out eventsIpAddress))
                return false;
            try
            {
                // A running events task and the old client are torn down first, so the old
                // listener is stopped before a new one is started.
                stopEventsPoll();
                if (_client != null)
                {
                    _client.Close();
                    _client = null;
                }
                var client = new TcpClient(AddressFamily.InterNetwork);
                client.Connect(_parameters.PanelIP, _parameters.PanelPort);
                _client = client;
                // Both timeouts are in milliseconds from the configured TimeOut and bound the
                // blocking reads and writes in DoCommandSync.
                _client.SendTimeout = _parameters.TimeOut;
                _client.ReceiveTimeout = _parameters.TimeOut;

                _eventsCts = new CancellationTokenSource();
                // The task is started without awaiting, and the remote endpoint carries only the
                // panel address, used to filter incoming connections.
                _eventsPollTask = eventsPoll(new IPEndPoint(eventsIpAddress, _parameters.EventsPort), new IPEndPoint(panelIpAddress, 0), _eventsCts.Token);

                return true;
            }
            catch
            {
                stopEventsPoll();
                return false;
            }
        }

        /// <summary>
        /// Cancelling stops the listener through the token registration. A cancel during the start
        /// retry delay ends the task as cancelled, which Wait reports as an AggregateException that
        /// is ignored. The fields are cleared in all cases so Open can start a fresh task.
        /// </summary>
        private void stopEventsPoll()
        {
            if (_eventsCts == null)
                return;
            try
            {
                _eventsCts.Cancel();
                if (!_eventsPollTask.IsCompleted)
                    _eventsPollTask.Wait();
            }
            catch (AggregateException)
            {
            }
            finally
            {
                _eventsCts = null;
                _eventsPollTask = null;
            }
        }

        /// <summary>
        /// Keeps a listener on the events endpoint until cancelled. Start is retried every two
        /// seconds while it fails. Connections are then accepted one at a time and served until the
        /// peer closes, so a second panel connection waits until the first ends.
        /// </summary>
        private async Task eventsPoll(IPEndPoint local, IPEndPoint remote, CancellationToken token)
        {
            var buffer = new byte[2048];
            var confirmationPacketData = new Packet(Protocol.PacketType.POS_ACK).ToRaw();
            while (token.IsCancellationRequested == false)
            {
                var listener = new TcpListener(local);
                while (token.IsCancellationRequested == false)
                {
                    try
                    {
                        listener.Start();
                        break;
                    }
                    catch (Exception) //perhaps, object disposed, but listener is on.
                    {
                        await Task.Delay(2000, token);
                    }
                }
                using (token.Register(() => listener.Stop()))
                {
                    while (token.IsCancellationRequested == false)
                    {
                        try
                        {
                            using (var client = await listener.AcceptTcpClientAsync())
                            using (var stream = client.GetStream())
                            {
                                // Connections from any address other than the panel's are closed
                                // by the using blocks without being read.
                                if(!((client.Client.RemoteEndPoint as IPEndPoint).Address.GetAddressBytes()).SequenceEqual(remote.Address.GetAddressBytes()))
                                    continue;
                                EventPackets eventPackets = null;
                                while (token.IsCancellationRequested == false)
                                {
                                    var read = await stream.ReadAsync(buffer, 0, buffer.Length, token);
                                    if (read == 0)
                                        break;
                                    // Every read is acknowledged with POS_ACK before it is parsed,
                                    // even if it holds no packet.
                                    await stream.WriteAsync(confirmationPacketData, 0, confirmationPacketData.Length);
                                    var packets = Packet.Parse(buffer.Take(read).ToList());
                                    if ((packets == null) || (packets.Count <= 0))
                                        continue;
                                    if (eventPackets == null)
                                        eventPackets = new EventPackets();
                                    // Only the first packet of each read is used, and further
                                    // packets in the same read are ignored.
                                    var p = packets.First();
                                    switch (p.PacketType)
                                    {
                                        case Protocol.PacketType.ASCII:
                                            eventPackets.ASCIIPacket = p;
                                            raiseGalaxyEvent(eventPackets);
                                            eventPackets = null;
                                            break;
                                        case Protocol.PacketType.NEW_EVENT:
                                        case Protocol.PacketType.OLD_EVENT:
                                            eventPackets.EventPacket = p;
                                            break;
                                    }
                                }
                                // An event part left unpaired when the connection ends is
                                // discarded.
                                eventPackets = null;
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                            //нормальная ситуация
                            //печально только, что мы не можем a priori знать
                            //что listener в нормальном состоянии остановлен
                        }
                        catch (TaskCanceledException)
                        {
                            //да и эта ситуация нормальная
                        }
                        catch (Exception)
                        {
                            // connection reset or parsing/handler error: keep serving
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops the events task before closing the client. Close errors are ignored and the client
        /// is cleared so IsReady turns false.
        /// </summary>
        public void Dispose()
        {
            stopEventsPoll();

            if (_client != null)
            {
                try
                {
                    _client.Close();
                }
                catch
                {
                }
                _client = null;
            }
        }
    }
}
