/*
 * Builds command 31, subcode 6, for one controller address: the four eventId bytes, then openTime
 * and reader. eventId needs at least four elements.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class AskForCardPacket : Packet
    {
        internal AskForCardPacket(byte address, byte[] eventId, byte openTime ,byte reader)
        {              
            Address = address;
            Command = new byte[] { 31, 6, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
