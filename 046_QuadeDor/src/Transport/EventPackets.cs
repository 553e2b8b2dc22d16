/*
 * Pairs an event packet with its ASCII packet; IsValid is true only when both are set.
 */
namespace QuadeDor.Transport
{
    internal class EventPackets
    {
        internal Packet EventPacket { get; set; }

        internal Packet ASCIIPacket { get; set; }

        public bool IsValid { get { return (EventPacket != null) && (ASCIIPacket != null); } }
    }
}
