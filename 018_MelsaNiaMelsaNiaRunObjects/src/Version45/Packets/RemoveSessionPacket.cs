namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    /// <summary>
    /// Tells the controller to drop the session belonging to this event id.
    /// </summary>
    class RemoveSessionPacket : MelsaNiaRun.Packets.Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x04, eventId[0], eventId[1], eventId[2], eventId[3]/*sessionToDelete*/ };
        }
    }
}
