/*
 * Builds command 0x1F 0x06 for the device at address, then the first four eventId bytes, openTime
 * and reader; eventId needs at least four elements.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class AskForCardPacket : Packet
    {
        internal AskForCardPacket(byte address, byte[] eventId, byte openTime, byte reader)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x06, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
