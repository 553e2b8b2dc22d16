/*
 * Top of the object tree. On init it only sends CHECK_INITS, skipping the base init and
 * UpdateFields, and it ignores incoming messages.
 */
using JaldeRen;
using DRAREREX.Misc;

namespace Zenbebex.SPC.run.Intellect.Objects
{
    class Root: IntellectObjectBase
    {
        internal Root(string id, CreateChildDelegate creator): base(id, creator)
        {
            
        }

        protected override void onInit(Msg message)
        {
            SendMessage("CHECK_INITS", "");
        }

        protected override void onMessage(Msg message)
        {
        }
    }
}
