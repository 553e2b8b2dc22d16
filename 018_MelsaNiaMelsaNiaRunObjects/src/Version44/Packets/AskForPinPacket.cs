/*
 * Uses the same layout as the card request but with subcode 3: command 31, four eventId bytes,
 * openTime, reader. eventId must hold four bytes.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class AskForPinPacket : Packet
    {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime, byte reader)
        {
            Address = address;
            Command = new byte[] { 31, 3, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
