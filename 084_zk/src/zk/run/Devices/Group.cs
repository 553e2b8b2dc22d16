/*
 * Two numbered device types are built from a message; a group numbered 0 deletes itself after base
 * initialization, and a multi-card entry exposes a card value.
 */
using System;
namespace zk.run.Devices
{
    internal class Group : ZKNumberedBase
    {
        internal Group(DRAREREX.Misc.Msg prms)
            : base(prms)
        { }

        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            // The base runs first, so the zero check sees Number as base initialization leaves it.
            base.onInit(message);
            // Number 0 is not kept; the object removes itself after init.
            if(Number==0)
                DeleteObject();
        }
    }

    internal class MultiCard : ZKNumberedBase
    {
        internal Int32 Card { get; private set; }

        internal MultiCard(DRAREREX.Misc.Msg prms) : base(prms)
        { }
    }
}
