/*
 * Receives SNMP datagrams on a UDP socket, sorts them by protocol version and raises events
 * carrying the parsed packet and the sender's address. Start binds the socket and begins one
 * asynchronous receive into a 64 KiB buffer. onDataReceived parses the datagram, raises the
 * matching event and then starts the next receive, so one receive is pending at a time and the
 * buffer is reused. Stop sets a flag, closes the socket and waits up to two seconds for the
 * callback to signal. Send writes raw bytes through the same socket. CryptOptions bundles hash,
 * HMAC and cipher settings with their passwords.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace QuadeDor
{
    internal sealed class PacketEventArgs<TPacket> : EventArgs where TPacket : SNMPPacket
    {
        internal IPAddress AgentAddress { get; private set; }
        internal TPacket Packet { get; private set; }
        internal PacketEventArgs(TPacket packet, IPAddress agentAddress)
        {
            // A null address becomes IPAddress.Any, so handlers never receive a null address.
            AgentAddress = agentAddress ?? IPAddress.Any;
            Packet = packet;
        }
    }

    internal class CryptOptions
    {
        internal System.Security.Cryptography.HashAlgorithm HashProvider { get; private set; }
        internal System.Security.Cryptography.HMAC         HMACProvider { get; private set; }
        internal int                                   AuthParamsLength { get; private set; }
        internal System.Security.Cryptography.SymmetricAlgorithm SymmetricProvider { get; private set; }
        internal string                                      AuthPassword { get; private set; }
        internal string                                      PrivPassword { get; private set; }

        internal CryptOptions(System.Security.Cryptography.HashAlgorithm hashProvider, System.Security.Cryptography.HMAC hmacProvider, int authParamsLength, System.Security.Cryptography.SymmetricAlgorithm symmetricProvider, string authPassword, string privPassword)
        {
            HashProvider = hashProvider;
            HMACProvider = hmacProvider;
            AuthParamsLength = authParamsLength;
            SymmetricProvider = symmetricProvider;
            AuthPassword = authPassword;
            PrivPassword = privPassword;
        }
    }
    
    internal class SNMPWorker
    {
        #region Private Fileds
        
        private ICryptOptionsProvider _decryptProvider;
        /// <summary>
        /// 65536 bytes exceeds the largest UDP payload, so a single datagram is never cut short.
        /// </summary>
        private readonly int SOCKET_BUFFER_SIZE = 65536;
        private byte[] _socketBuffer;
        /// <summary>
        /// Set by Stop and cleared by the callback; together with _closeReset it lets Stop wait
        /// until the pending receive has finished after the close.
        /// </summary>
        private bool _waitForClose;
        private AutoResetEvent _closeReset;
        private Socket _udpSocket;

        #endregion
        #region events
        internal event PacketEventHandler<SNMPPacketTrapV1> OnPacketTrapV1Received;
        internal event PacketEventHandler<SNMPPacketGetV1AndV2V3> OnPacketGetV1AndV2Received;
        internal event PacketEventHandler<SNMPPacketV3> OnPacketV3Received;

        #endregion

        #region constructors
        internal SNMPWorker(ICryptOptionsProvider decryptProvider)
        {
            _waitForClose = false;
            _closeReset = new AutoResetEvent(false);
            _decryptProvider = decryptProvider;
            _udpSocket = null;
        }
        #endregion      

        #region private methods
        private void call<TPacket>(PacketEventHandler<TPacket> handler, TPacket packet, IPAddress address) where TPacket : SNMPPacket
        {
            // The handler is copied first, so an unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            var h = handler;
            if (h != null)
            {
                h(this, new PacketEventArgs<TPacket>(packet, address));
            }
        }

        #endregion      

        #region interface methods
        /// <summary>
        /// Returns false on an unparsable address or a bind failure; a bind failure's message is
        /// written to error.
        /// </summary>
        internal bool Start(string localIp, ref string error, int listenPort = 162)
        {
            IPAddress ip;
            if (!IPAddress.TryParse(localIp, out ip))
            {
                return false;
            }
            // The socket is IPv4 only; an IPv6 localIp parses, then fails at Bind and is reported
            // through error.
            _udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                _udpSocket.Bind(new IPEndPoint(ip, listenPort));

                _socketBuffer = new byte[SOCKET_BUFFER_SIZE];

                EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
                // The callback runs on a thread-pool thread when a datagram arrives or when the
                // socket is closed.
                _udpSocket.BeginReceiveFrom(_socketBuffer, 0, SOCKET_BUFFER_SIZE, SocketFlags.None, ref endPoint, onDataReceived, null);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                // Clearing the socket makes Stop and Send do nothing after a failed start.
                _udpSocket = null;
                _socketBuffer = null;
                return false;
            }
        }

        private void onDataReceived(IAsyncResult result)
        {
            if (!result.IsCompleted)
                return;

            // Closing the socket completes the pending receive; when Stop has set the flag, this
            // callback only clears it and releases Stop, without touching the closed socket.
            if (_waitForClose)
            {
                _waitForClose = false;
                _closeReset.Set();
                return;
            }

            EndPoint packet = new IPEndPoint(IPAddress.Any, 0);
            int received = 0;
            try
            {
                // A failed receive leaves received at zero, so the empty data parses as Bad and is
                // ignored.
                received = _udpSocket.EndReceiveFrom(result, ref packet);
            }
            catch { }
            // If EndReceiveFrom failed, this is still the Any:0 endpoint set up above.
            IPAddress address = ((IPEndPoint)packet).Address;
            // Only the received count is copied, so bytes left in the buffer by an earlier, longer
            // datagram are never read.
            var variates = new List<byte>(_socketBuffer.Take(received));
            List<byte> snmpPacket;
            int index;
            // A Bad result matches no case, so a malformed datagram raises no event and is
            // dropped.
            switch (Utils.GetSNMPVersion(variates, out snmpPacket, out index))
            {
                case SNMPVersion.V1:
                    SNMPPacketGetV1 snmpV1;
                    SNMPPacketTrapV1 traps;
                    // A V1 datagram is tried as a get or response first and as a trap only if that
                    // fails. A trap reports the agent address carried inside it, not the
                    // datagram's source.
                    if (SNMPPacketGetV1.TryParse(variates, out snmpV1))
                    {
                        call(OnPacketGetV1AndV2Received, snmpV1, address);
                    }
                    else if (SNMPPacketTrapV1.TryParse(variates, out traps))
                    {
                        call(OnPacketTrapV1Received, traps, traps.AgentAddress);
                    }
                    break;
                case SNMPVersion.V2:
                    SNMPPacketV2 snmpV2;
                    if (SNMPPacketV2.TryParse(variates, out snmpV2))
                    {
                        call(OnPacketGetV1AndV2Received, snmpV2, address);
                    }
                    break;
                case SNMPVersion.V3:
                    SNMPPacketV3 snmpV3;
                    // Only V3 parsing needs the crypt provider, because its packets may be
                    // authenticated or encrypted.
                    if (SNMPPacketV3.TryParse(variates, _decryptProvider, out snmpV3))
                    {
                        call(OnPacketV3Received, snmpV3, address);
                    }
                    break;
            }
            // Handlers run synchronously above, so a slow handler delays the next receive.
            EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                _udpSocket.BeginReceiveFrom(_socketBuffer, 0, SOCKET_BUFFER_SIZE, SocketFlags.None, ref endPoint, onDataReceived, this);
            }
            catch (ObjectDisposedException)
            {
                _waitForClose = false;
                _closeReset.Set();
            }
        }     

        internal void Stop()
        {
            if (_udpSocket != null)
            {
                // The flag must be set before Close, because Close triggers the callback that
                // checks it.
                _waitForClose = true;
                _udpSocket.Close();
                // Stop returns after 2000 ms even if no callback signals.
                _closeReset.WaitOne(2000);
            }
        }

        internal void Send(List<byte> data, IPEndPoint endPoint)
        {
            try
            {
                // Nothing is sent before a successful Start or without an endpoint; any exception,
                // including one from null data, is swallowed, so Send does not throw.
                if (_udpSocket != null && endPoint != null &&
                    endPoint.Address != IPAddress.Any && endPoint.Address != IPAddress.None)
                {
                    _udpSocket.SendTo(data.ToArray(), endPoint);
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
