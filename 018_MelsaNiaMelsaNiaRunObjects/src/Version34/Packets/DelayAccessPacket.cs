/*
 * Builds command 5 of script 31, which postpones opening for the given event. Only the first four
 * bytes of eventId are read, and delay is appended as one byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class DelayAccessPacket : Packet
    {
        internal DelayAccessPacket(byte address, byte[] eventId, byte delay)
        {
            Address = address;
            Command = new byte[]
            {
                0x1F, //Номер скрипта = 31
                0x05, //Номер команды в скрипте - отложить открытие
                eventId[0], eventId[1], eventId[2], eventId[3], //id события
                delay
            };
        }
    }
}
