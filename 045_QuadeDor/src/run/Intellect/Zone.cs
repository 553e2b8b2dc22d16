/*
 * Represents a zone as a Device constructed from a Msg, and adds no members of its own.
 */
using DRAREREX.Misc;

namespace QuadeDor.run.Intellect
{
    internal class Zone : Device
    {
        internal Zone(Msg prms) : base(prms) {}
    }
}
