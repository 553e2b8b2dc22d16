/*
 * Builds a command that carries the first four bytes of eventId; a shorter array makes the
 * constructor throw.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x04, eventId[0], eventId[1], eventId[2], eventId[3] };
        }
    }
}
