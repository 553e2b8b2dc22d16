using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class RemoveSessionPacket : Packet
    {
        //sending it after the interview if it was a reader command, in order to be able to proceed with other event
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x04, eventId[0], eventId[1], eventId[2], eventId[3] };
        }
    }
}
