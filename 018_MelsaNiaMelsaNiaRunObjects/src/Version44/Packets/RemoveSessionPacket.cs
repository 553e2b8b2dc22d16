/*
 * Builds command 31 subcode 4, which carries only the four eventId bytes. It is the shortest of
 * the command 31 event replies, and eventId needs four elements.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    // Отработка события 0xс031 с кодом 4, удаление незавершенного события
    internal class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {            
            Address = address;
            Command = new byte[] { 31, 4, eventId[0], eventId[1], eventId[2], eventId[3] };
        }
    }
}
