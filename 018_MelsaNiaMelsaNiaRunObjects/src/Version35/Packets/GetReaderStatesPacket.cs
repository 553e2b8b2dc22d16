/*
 * Builds a one-byte, argument-free request for the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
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
