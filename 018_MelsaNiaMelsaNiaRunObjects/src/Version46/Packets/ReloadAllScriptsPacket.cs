/*
 * Builds the two-byte command 0x2F 0x01 for a controller address, with no further arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class ReloadAllScriptsPacket : Packet
    {
        internal ReloadAllScriptsPacket(byte address)
        {
            Address = address;

            Command = new byte[]
            {
                0x2F,
                0x01
            };
        }
    }
}
