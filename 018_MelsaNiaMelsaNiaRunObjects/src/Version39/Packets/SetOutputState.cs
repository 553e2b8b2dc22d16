/*
 * Builds command 0x23 0x01 with the output number, the time split by ByteUtils into its second
 * byte then its first, and a one-byte count.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary> Включение выхода </summary>
    internal class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)
        {
            Address = address;
            Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
        }
    }
}
