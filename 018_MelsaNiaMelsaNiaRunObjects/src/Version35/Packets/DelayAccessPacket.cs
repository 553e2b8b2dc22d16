using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class DelayAccessPacket : Packet
    {
        //need to launch during the time allocated for a card, so skud has to reply
        internal DelayAccessPacket(byte address, byte[] eventId, byte delay)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x05, eventId[0], eventId[1], eventId[2], eventId[3], delay };
        }
    }
}
