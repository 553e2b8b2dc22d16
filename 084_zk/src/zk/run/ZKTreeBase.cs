/*
 * Base classes for the tree nodes. ZKTreeBase owns a MultiState and sends its text to the core as
 * a set-state message only when it has changed. ZKNumberedBase adds a byte Number taken from the
 * NUMBER parameter.
 */
using JaldeRen;

using DRAREREX.Misc;

using zk.run.Notices;
using zk.run.Notices.MultiStates;

namespace zk.run
{
    internal abstract class ZKNumberedBase : ZKTreeBase
    {
        internal byte Number { get; private set; }
        internal ZKNumberedBase(Msg prms) : base(prms) { }

        protected override void onInit(Msg message)
        {
            // Number is refreshed before the base handler runs, here and in onSetParams.
            Number = message.GetParamAsByte(Params.NUMBER);
            base.onInit(message);
        }

        protected override void onSetParams(Msg oldParams)
        {
            Number = DrarerexParams.GetParamAsByte(Params.NUMBER);
            base.onSetParams(oldParams);
        }
    }

    internal abstract class ZKTreeBase : TreeBase
    {
        protected MultiState Multistate = new MultiState();
        internal ZKTreeBase(string id, CreateChildDelegate creator) : base(id, creator, true, false)
        {
        }

        internal ZKTreeBase(Msg prms) : base(prms)
        {
        }

        internal void SendStateMessage(string state)
        {
            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, state));
        }

        internal virtual void Acknowledge()
        {
            Multistate.Acknowledge();
            UpdateStates();
        }

        internal virtual void UpdateStates()
        {
            // Unchanged text is not resent, and ResetChange after sending stores the text just
            // sent.
            if(Multistate.IsChanged)
            {
                SendStateMessage(Multistate.ToString());
                Multistate.ResetChange();
            }
        }
    }
}
