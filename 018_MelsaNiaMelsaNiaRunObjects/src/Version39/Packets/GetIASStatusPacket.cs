/*
 * Builds command 0x29 followed by the one-byte number of the zone whose status is requested.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class GetIASStatusPacket : Packet
    {
        internal GetIASStatusPacket(byte address, byte zone)
        {
            Address = address;
            Command = new byte[] { 0x29, zone };
        }
    }
}
