/*
 * Two two-byte commands, each a code plus one time byte: 0x2E carries a delay time, and 0x2C
 * carries the time of reconnection.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class DelayDisconnectionPacket : Packet
    {
        internal DelayDisconnectionPacket(byte address,
                                byte time)
        {
            Address = address;
            Command = new byte[] { 0x2E, time };
        }
    }

    class DisconnectWithControllersPacket : Packet
    {
        internal DisconnectWithControllersPacket(byte address,
                                byte timeOfReconnection)
        {
            Address = address;
            Command = new byte[] { 0x2C, timeOfReconnection };
        }
    }
}
