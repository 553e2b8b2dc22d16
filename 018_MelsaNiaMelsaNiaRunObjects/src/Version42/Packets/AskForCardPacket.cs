/*
 * Builds the eight-byte 0x1F/0x06 command: four event id bytes, then the open time and reader
 * bytes; eventId needs at least four elements.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class AskForCardPacket : Packet
    {
        internal AskForCardPacket(byte address,
                                byte[] eventId,
                                byte openTime,
                                byte reader)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x06, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
