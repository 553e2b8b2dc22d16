namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    /// <summary>
    /// Makes the controller reload all of its scripts.
    /// </summary>
    class ReloadAllScriptsPacket : MelsaNiaRun.Packets.Packet
    {
        internal ReloadAllScriptsPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x2F, 0x01 };
        }
    }
}
