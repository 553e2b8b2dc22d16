/*
 * Defines three parameterless queries, each addressed to one device. Each is a two-byte command
 * that shares the first byte 0x27 and differs only in the second byte: 1, 2 or 3, in the order the
 * classes appear.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// Example: 27 F0 27 00 00 00 00 01 D3 0D 10 54 B9 D4 9A F2 04 00 00 00 00 00 00 00 00 00 00 00 42 00 00 00 00 00 00 00 F0 6A E8 59 C0 5C C8 17 03 06 36 00 32 00 32 00 00 00 00 00 00 00 00 00 00 00 00 00 00 01 00 00 00 00 00 00 00 00 FF FF FF FF
    /// </summary>
    internal class PcInfoPacket : Packet
    {
        /// <summary>
        /// Only the address varies between instances, and the command bytes are fixed.
        /// </summary>
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[]
                {
                    0x27,
                    0x01
                };
        }
    }

    internal class PcTimePacket : Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[]
                {
                    0x27,
                    0x02
                };
        }
    }

    internal class PcUpTimePacket : Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[]
                {
                    0x27,
                    0x03
                };
        }
    }

}
