/*
 * Abstract tree node base for Suprema devices that expose a numeric device id.
 */
using JaldeRen;

namespace QuadeDor.suprema_run.Devices
{
    internal abstract class SupremaDevice : TreeBase
    {
        internal abstract uint DeviceId { get; }

        internal SupremaDevice(DRAREREX.Misc.Msg message) : base(message) { }
    }
}
