/*
 * Builds the single-byte 0x1E request for reader states at one device address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class GetReaderStatesPacket : Packet
    {
        internal GetReaderStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x1E };
        }
    }
}
