/*
 * Builds the two-byte command 0x26 followed by readerAddress, addressed to the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class ClearAlarmsPacket : Packet
    {
        internal ClearAlarmsPacket(byte address, byte readerAddress)
        {
            this.Address = address;
            this.Command = new byte[] { 0x26, readerAddress };
        }
    }
}
