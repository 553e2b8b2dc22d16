/*
 * Builds a single-byte command with no parameters, addressed to the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class GetInputStatesPacket : Packet
    {
        internal GetInputStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1C };
        }
    }
}
