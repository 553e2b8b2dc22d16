/*
 * Builds the two-byte command 0x26 for the controller, naming the reader whose alarms are reset.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class ClearAlarmsPacket : Packet
    {
        //Сбрасывает тревоги считывателя #readerAddress
        internal ClearAlarmsPacket(byte address, byte readerAddress)
        {
            Address = address;
            Command = new byte[]
            {
                0x26,
                readerAddress
            };
        }
    }
}
