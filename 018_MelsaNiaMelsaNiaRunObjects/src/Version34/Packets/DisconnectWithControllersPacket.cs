/*
 * Builds a two-byte command: script 44 followed by the reconnection time, passed through
 * unchanged.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class DisconnectWithControllersPacket:Packet
    {
        internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection)
        {
            Address = address;
            Command = new byte[]
            {
                //Номер скрипта 44 - разорвать связь с контроллерами
                0x2C,
                timeOfReconnection
            };
        }
    }
}
