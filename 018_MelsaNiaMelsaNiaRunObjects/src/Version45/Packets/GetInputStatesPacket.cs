/*
 * Builds the one-byte GET_ISTAT request, code 28, for the device at the given address; it takes no
 * parameters beyond the address.
 */
using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 GET_ISTAT
    /// </summary>
    internal class GetInputStatesPacket : Packet
    {
        internal GetInputStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[1]
            {
                28
            };
        }
    }
}
