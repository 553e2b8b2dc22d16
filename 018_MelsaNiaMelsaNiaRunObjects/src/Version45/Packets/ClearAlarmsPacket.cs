using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 CHECK_AL READER
    /// CHECK_AL - проверить на признак «Тревога», READER - номер считывательного устройства.
    /// </summary>
    internal class ClearAlarmsPacket : Packet
    {
        internal ClearAlarmsPacket(byte address, byte readerAddress)
        {
            this.Address = address;
            // Command 38, followed by the number of the reader whose alarm flag is addressed.
            this.Command = new byte[2]
            {
                38,
                readerAddress
            };
        }
    }
}
