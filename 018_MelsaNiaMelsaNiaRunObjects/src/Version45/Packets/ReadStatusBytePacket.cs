namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    /// <summary>
    /// Asks the controller for its status byte.
    /// </summary>
    class ReadStatusBytePacket : MelsaNiaRun.Packets.Packet
    {
        internal ReadStatusBytePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x24/*$*/ };
        }
    }
}
