/*
 * Builds command 0x1F 0x03, then four eventId bytes, openTime and reader; it differs from
 * AskForCardPacket only in the second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class AskForPinPacket : Packet
    {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime, byte reader)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x03, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
