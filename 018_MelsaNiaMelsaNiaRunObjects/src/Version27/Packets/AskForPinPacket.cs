/*
 * Builds a packet that places the first four bytes of eventId and then openTime after the two
 * command bytes; an eventId shorter than four bytes makes the constructor throw.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class AskForPinPacket : Packet
    {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x03, eventId[0], eventId[1], eventId[2], eventId[3], openTime };
        }
    }
}
