/*
 * Builds command 0x23 0x02 with the output number cast to one byte, so output 257 is sent as 1.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary> Инверсия выхода </summary>
    internal class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            Address = address;
            Command = new byte[] { 0x23, 0x02, (byte)number };
        }
    }
}
