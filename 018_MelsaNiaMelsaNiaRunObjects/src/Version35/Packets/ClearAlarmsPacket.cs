/*
 * Builds a two-byte command for the device at address, with the reader address as its single
 * argument.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class ClearAlarmsPacket : Packet
    {
        internal ClearAlarmsPacket(byte address, byte readerAddress)
        {
            Address = address;
            Command = new byte[] { 0x26, readerAddress };
        }
    }
}
