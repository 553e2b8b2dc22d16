/*
 * Builds the two-byte command 0x26 followed by the address of the reader whose alarms are cleared.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class ClearAlarmsPacket : Packet
    {
        internal ClearAlarmsPacket(byte address, byte readerAddress)
        {
            Address = address;
            Command = new byte[] { 0x26, readerAddress };
        }
    }
}
