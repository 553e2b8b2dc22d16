/*
 * Tells the device at an address to remove the session named by the first four bytes of eventId,
 * which must hold at least four.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x04, eventId[0], eventId[1], eventId[2], eventId[3] };
        }
    }
}
