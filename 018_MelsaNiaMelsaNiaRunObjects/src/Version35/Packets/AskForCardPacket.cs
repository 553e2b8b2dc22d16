using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    /// <summary>
    /// eventId needs at least four bytes; only the first four are sent, and fewer throw
    /// IndexOutOfRangeException.
    /// </summary>
    class AskForCardPacket : Packet
    {
        //need to launch during the time allocated for a card, so skud has to reply
        internal AskForCardPacket(byte address, byte[] eventId, byte openTime, byte reader)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x06, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
