namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    /// <summary>
    /// Restarts one reader. It shares the 0x30 0x03 prefix with the key conversion packets, and the
    /// last byte picks the action.
    /// </summary>
    class RestartReaderPacket : MelsaNiaRun.Packets.Packet
    {
        internal RestartReaderPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x03, readerNumber, 0x03 };
        }
    }
}
