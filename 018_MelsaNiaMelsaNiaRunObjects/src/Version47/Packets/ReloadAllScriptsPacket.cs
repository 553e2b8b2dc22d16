/*
 * Builds a fixed two-byte command, 0x2F then 0x01, for the given device address, with no other
 * parameters.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class ReloadAllScriptsPacket : Packet
    {
        internal ReloadAllScriptsPacket(byte address)
        {
            Address = address;
            Command = new byte[]
                {
                    0x2F,
                    0x01
                };
        }
    }
}
