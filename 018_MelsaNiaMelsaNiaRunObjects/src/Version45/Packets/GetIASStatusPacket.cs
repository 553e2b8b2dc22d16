/*
 * Builds a two-byte request for the given address: code 41 followed by the zone byte, which is
 * sent without any range check.
 */
using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class GetIASStatusPacket : Packet
    {
        internal GetIASStatusPacket(byte address, byte zone)
        {
            this.Address = address;
            this.Command = new byte[2]
            {
                41,
                zone
            };
        }
    }
}
