/*
 * Builds command 4 of script 31 for the given event. Only the first four bytes of eventId are
 * used, and a shorter array throws IndexOutOfRangeException.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            Address = address;
            Command = new byte[]
            {
                0x1F, //Номер скрипта = 31
                0x04, //Номер команды в скрипте - снять сессию
                eventId[0], eventId[1], eventId[2], eventId[3] // id события 
            };
        }
    }
}
