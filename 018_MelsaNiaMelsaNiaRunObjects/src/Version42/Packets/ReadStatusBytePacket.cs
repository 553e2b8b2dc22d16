/*
 * Builds the single-byte 0x24 command that reads the status byte at one device address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class ReadStatusBytePacket : Packet
    {
        internal ReadStatusBytePacket(byte address)
        {            
            Address = address;
            Command = new byte[] { 0x24 };
        }
    }
}
