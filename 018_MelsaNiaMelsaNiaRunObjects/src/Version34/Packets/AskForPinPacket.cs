/*
 * Builds command 3 of script 31 for the given address. It carries a four-byte event id and a wait
 * time in seconds, where 0 means wait without limit.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class AskForPinPacket : Packet
    {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime)
        {
            Address = address;
            // eventId must hold at least four bytes or an IndexOutOfRangeException is thrown.
            Command = new byte[]
            {
                0x1F, //Номер скрипта = 31
                0x03, //Номер команды в скрипте - запрашивает карту или пин
                eventId[0], eventId[1], eventId[2], eventId[3], // id события 
                openTime //0 - бесконечно, 0 < x < 255 - ждет указанное количество секунд
            };
        }
    }
}
