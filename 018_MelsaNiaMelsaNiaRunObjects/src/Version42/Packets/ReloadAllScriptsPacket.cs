/*
 * Builds the two-byte 0x2F/0x01 command for the given device address, with no further arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class ReloadAllScriptsPacket : Packet
    {
        internal ReloadAllScriptsPacket(byte address)
        {            
            Address = address;
            Command = new byte[] { 0x2F, 0x01 };
        }
    }
}
