using System;
using System.Collections.Generic;
using System.Net;

namespace abc_2_run.Communication
{
    /// <summary>
    /// UDP implementation of IAbcConnection: the commands are those of the serial connection; the
    /// events come to the event socket by themselves and each one is acknowledged with its id.
    /// </summary>
    internal class AbcUdpConnection : AbcRS232Connection
    {
        /// <summary>Wait for the first event of one GetEvents call, in ms.</summary>
        const int TIME_RECEIVE_EVENT = 500;

        /// <summary>Command that gives the controller with the given id a new address and port.</summary>
        const byte SET_IP_COMMAND = 0xEA;

        public AbcUdpConnection(PacketConnection<AbcPacket, AbcPacket> packetConnection, IAbcVersion abcVersion)
            : base(packetConnection, abcVersion) { }

        /// <summary>The UDP status answer also carries the event port and the controller id.</summary>
        public override AbcStatus GetAbcStatus()
        {
            return AbcVersion.ParseGetAbcStatusUDP(SendAndReceive(AbcVersion.BuildGetAbcStatusUDP(), TIME_RECEIVE));
        }

        public override List<AbcEvent> GetEvents()
        {
            var result = new List<AbcEvent>();
            var timeReceive = TIME_RECEIVE_EVENT;
            while (true)
            {
                AbcPacket packet;
                try
                {
                    packet = PacketConnection.Receive(timeReceive);
                }
                catch (PacketReciveTimeoutException)
                {
                    return result;
                }

                PacketConnection.Send(new AbcPacket() { Command = AbcProtocol.BASE_EVENT_ACK });
                result.Add(AbcVersion.ParseEvent(packet));
                timeReceive = 0;
            }
        }

        /// <summary>
        /// Broadcasts to the command port the id of the controller with its new address; the
        /// controller with that id answers with an acknowledge from its new address.
        /// </summary>
        public static bool SetIp(ushort abcId, IPAddress address, ushort port, int timeout, ILogger logger)
        {
            var udp = new UdpConnection(new IPEndPoint(IPAddress.Any, 0), new IPEndPoint(IPAddress.Broadcast, port), logger);
            udp.Connect();
            try
            {
                var request = new List<byte>() { 0, 0, SET_IP_COMMAND, (byte)(abcId >> 8), (byte)abcId };
                request.AddRange(address.GetAddressBytes());
                udp.Send(request);

                var tickStart = Environment.TickCount;
                while (Environment.TickCount - tickStart <= timeout)
                {
                    var answer = udp.Receive(out IPEndPoint from);
                    if (answer.Count >= 3 && answer[2] == SET_IP_COMMAND && from.Address.Equals(address))
                        return answer.Count > 3 && answer[3] == AbcProtocol.BASE_ACK;
                    if (answer.Count == 0)
                        System.Threading.Thread.Sleep(10);
                }
                return false;
            }
            finally
            {
                udp.Disconnect();
            }
        }
    }
}
