/*
 * Builds command 0x1F 0x03, the first four event-id bytes, the open time and the reader byte;
 * eventId needs four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class AskForPinPacket : Packet
    {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime, byte reader)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x03, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
