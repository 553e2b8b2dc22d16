/*
 * Builds the one-byte request 0x1E addressed to a single controller, carrying no other data.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class GetReaderStatesPacket : Packet
    {
        internal GetReaderStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x1E };
        }
    }
}
