/*
 * Builds a one-byte request, code 43, for the device at the given address, with no parameters.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Objects.Version1_12;
    using MelsaNia.MelsaNiaRun.Packets;

    internal class GetEvriDorsStatesPacket : Packet
    {
        internal GetEvriDorsStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[1]
            {
                43
            };
        }
    }
}
