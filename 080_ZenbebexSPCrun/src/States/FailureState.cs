/*
 * Transport state entered when enabling or disabling throws. Sends and receives are ignored here.
 * Enabling retries the whole start-up by passing through a fresh disabled state.
 */
using System;
using Zenbebex.SPC.run.Contracts;
using Zenbebex.SPC.run.Contracts.States;

namespace Zenbebex.SPC.run.States
{
    internal class FailureState : TransportStateBase
    {
        internal FailureState(ITransportStateContext context)
            : base(context)
        {
        }

        protected override string Action
        {
            get { return "FAILURE"; }
        }

        public override void OnEnableHandle()
        {
            // OnDisableHandle replaces Context.State with a new DisabledState. The next line
            // therefore runs that state's enable (Init, Bind, BeginReceive), not this one's.
            OnDisableHandle();
            Context.State.OnEnableHandle();
        }

        public override void OnDisableHandle()
        {
            Context.State = new DisabledState(Context);
        }

        public override void OnSendHandle(ITransportMessage message)
        {
        }

        public override void OnReceiveHandle(IAsyncResult result)
        {
        }
    }
}
