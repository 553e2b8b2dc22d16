/*
 * Builds command 1 of script 31, which switches online mode; the flag goes out as one byte, 1 for
 * true and 0 for false.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class ChangeOnlineModePacket:Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            Address = address;
            Command = new byte[]
            {
                0x1F, //Номер скрипта = 31
                0x01, //Номер команды в скрипте - вкл/выкл онлайн режим
                (byte)(enable?1:0)
            };
        }
    }
}
