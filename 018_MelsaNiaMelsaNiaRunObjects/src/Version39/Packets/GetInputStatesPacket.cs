/*
 * Builds the one-byte request 0x1C addressed to a single controller, carrying no other data.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class GetInputStatesPacket : Packet
    {
        internal GetInputStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1C };
        }
    }
}
