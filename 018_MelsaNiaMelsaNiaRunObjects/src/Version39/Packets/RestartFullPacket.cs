/*
 * Builds a packet for the given address whose command is 0x21, 0x02. RestartKdAppPacket differs
 * only in its second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x02 };
        }
    }
}
