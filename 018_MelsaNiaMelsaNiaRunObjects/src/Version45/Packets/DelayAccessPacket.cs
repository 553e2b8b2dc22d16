namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Objects.Version1_12;
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 CD EID_4 ACCESS_T
    /// ACCESS_T — время в секундах на которое задерживать перезапуск алгоритма «Доступ разрешен» приоритетного события EID_4.
    /// </summary>
    internal class DelayAccessPacket : Packet
    {
        internal DelayAccessPacket(byte address, byte[] eventId, byte delay)
        {
            this.Address = address;
            // Command 31, sub-command 5: four event id bytes, then the delay in seconds, 0 to 255.
            // eventId needs at least four bytes.
            this.Command = new byte[7]
            {
                31,
                5,
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                delay
            };
        }
    }
}
