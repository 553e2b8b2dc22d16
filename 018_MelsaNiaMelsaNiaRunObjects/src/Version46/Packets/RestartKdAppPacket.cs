/*
 * Builds the two-byte command 0x21 0x01 for the given controller address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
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
