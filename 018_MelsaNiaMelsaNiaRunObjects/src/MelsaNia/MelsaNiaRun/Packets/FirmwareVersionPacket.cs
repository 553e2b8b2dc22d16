/*
 * Request packet for an address with the single command byte 0x11; Seq stays 0 until set.
 */
namespace MelsaNia.MelsaNiaRun.Packets
{
    internal class FirmwareVersionPacket : Packet
    {
        internal FirmwareVersionPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x11 };
        }
    }
}
