/*
 * Request packet for an address with the command bytes 0x20 0x03; Seq stays 0 until set.
 */
namespace MelsaNia.MelsaNiaRun.Packets
{
    internal class SerialNumberInfoPacket : Packet
    {
        internal SerialNumberInfoPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x20, 0x03 };
        }
    }
}
