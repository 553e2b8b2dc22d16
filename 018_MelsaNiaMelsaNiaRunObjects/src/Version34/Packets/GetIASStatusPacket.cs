/*
 * Builds request 0x29 with one zone byte, so the full status has to be collected over several such
 * requests.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class GetIASStatusPacket : Packet
    {
        //Из-за ограничения на длину приходится разделять на 4 команды
        internal GetIASStatusPacket(byte address, byte zone)
        {
            Address = address;
            Command = new byte[]
            {
                0x29,
                zone
            };
        }
    }
}
