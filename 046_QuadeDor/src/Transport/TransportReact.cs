/*
 * Holds one queued command packet, the tree object to notify of its result, and an editable echo
 * string that defaults to empty.
 */
namespace QuadeDor.Transport
{
    internal class TransportReact
    {
        internal GalaxyTreeBase Source { get; private set; }
        internal Packet React { get; private set; }

        internal string Echo { get; set; }


        internal TransportReact(Packet react, GalaxyTreeBase source, string echo = "")
        {
            Source = source;
            React = react;
            Echo = echo;
        }
    }
}
