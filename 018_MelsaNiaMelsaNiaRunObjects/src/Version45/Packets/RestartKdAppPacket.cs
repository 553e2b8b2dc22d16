namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    /// <summary>
    /// Restarts only the controller application.
    /// </summary>
    class RestartKdAppPacket : MelsaNiaRun.Packets.Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x01 };
        }
    }
}
