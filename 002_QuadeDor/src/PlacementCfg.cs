/*
 * Holds a window placement read from a message: a monitor index, a fixed-layout flag and a
 * rectangle. The constructor and Update both use the same reader, so each later message replaces
 * every value.
 */
using System.Security.Cryptography.X509Certificates;

namespace QuadeDor
{
    class PlacementCfg
    {
        internal bool IsFixedLayout { get; private set; }
        internal int Monitor { get; private set; }
        internal System.Drawing.Rectangle Location { get; private set; }

        private void applyConfiguration(DRAREREX.Misc.Msg msg)
        {
            Monitor = msg.GetParamAsInt32("monitor");
            IsFixedLayout = msg.GetParamAsBool("fixed_layout");
            // x and y give the corner, and w and h give the size, in the order the Rectangle
            // constructor expects.
            Location = new System.Drawing.Rectangle
            (
                msg.GetParamAsInt32("x")
                , msg.GetParamAsInt32("y")
                , msg.GetParamAsInt32("w")
                , msg.GetParamAsInt32("h")
            );
        }

        internal PlacementCfg(DRAREREX.Misc.Msg msg)
        {
            applyConfiguration(msg);
        }

        internal void Update(DRAREREX.Misc.Msg msg)
        {
            applyConfiguration(msg);
        }
    }
}
