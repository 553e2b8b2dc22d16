/*
 * Builds the parameterless two-byte command 0x30 0x02 for the given device address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class CheckProgressUpdateReaderFirmwarePacket : MelsaNiaRun.Packets.Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x02 };
        }
    }
}
