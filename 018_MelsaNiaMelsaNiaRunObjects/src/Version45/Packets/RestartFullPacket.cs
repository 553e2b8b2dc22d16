namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    /// <summary>
    /// Restarts the whole controller.
    /// </summary>
    class RestartFullPacket : MelsaNiaRun.Packets.Packet
    {
        internal RestartFullPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x02 };
        }
    }
}
