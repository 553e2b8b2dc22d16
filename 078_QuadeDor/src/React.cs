/*
 * Holds one queued panel command: the request packet, the node that receives result messages, and
 * the text echoed in them.
 */
namespace QuadeDor
{
    class React
    {
        internal Packet Packet { get; private set; }
        internal string Echo { get; private set; }
        internal MidedexTreeBase Source { get; private set; }
        internal React(Packet packet, MidedexTreeBase source, string echo = "")
        {
            Packet = packet;
            Source = source;
            Echo = echo;
        }
    }
}
