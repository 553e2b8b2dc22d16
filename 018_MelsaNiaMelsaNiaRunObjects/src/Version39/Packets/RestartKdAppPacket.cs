/*
 * Builds a packet for the given address whose command is 0x21, 0x01. RestartFullPacket differs
 * only in its second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    class RestartKdAppPacket : Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x01 };
        }
    }
}
