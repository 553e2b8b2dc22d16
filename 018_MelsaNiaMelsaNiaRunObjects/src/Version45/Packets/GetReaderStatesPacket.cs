/*
 * Builds the one-byte GET_RSTAT request, code 30, for the device at the given address; it takes no
 * parameters beyond the address.
 */
using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 GET_RSTAT
    /// </summary>
    internal class GetReaderStatesPacket : Packet
    {
        internal GetReaderStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[1]
            {
                30
            };
        }
    }
}
