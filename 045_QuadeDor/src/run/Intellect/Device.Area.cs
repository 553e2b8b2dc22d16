/*
 * Area device whose behavior comes entirely from Device.
 */
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor.run.Intellect
{
    class Area : Device
    {
        internal Area(Msg prms) : base(prms) { }
    }
}
