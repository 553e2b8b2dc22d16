/*
 * Builds command 0x23 0xFF, sharing its first byte 0x23 with the commands that set and invert an
 * output.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary> Получение состояния выходов </summary>
    internal class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            Address = address;
            Command = new byte[] { 0x23, 0xFF };
        }
    }
}
