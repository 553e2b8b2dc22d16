/*
 * Builds the two-byte command 0x21 0x02 for the given controller address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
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
