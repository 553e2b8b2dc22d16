/*
 * Transport state before enabling and after a clean close. Enabling runs socket creation, binding
 * and the start of receiving, in that order, and then moves to the enabled state. If any of those
 * steps throws, it moves to the failure state instead. Sends are dropped in this state.
 */
using System;
using Zenbebex.SPC.run.Contracts;
using Zenbebex.SPC.run.Contracts.States;

namespace Zenbebex.SPC.run.States
{
    internal class DisabledState : TransportStateBase
    {
        internal DisabledState(ITransportStateContext context)
            : base(context)
        {
        }

        protected override string Action
        {
            get { return "DISABLE"; }
        }

        public override void OnEnableHandle()
        {
            try
            {
                // Init creates the socket that Bind and BeginReceive use, so this order can't
                // change.
                Context.Init();
                Context.Bind();
                Context.BeginReceive();
                Context.State = new EnabledState(Context);
            }
            catch
            {
                Context.State = new FailureState(Context);
            }
        }

        /// <summary>
        /// This closes the socket but keeps the current state.
        /// </summary>
        public override void OnDisableHandle()
        {
            Context.Close();
        }

        public override void OnSendHandle(ITransportMessage message)
        {
        }

        /// <summary>
        /// A receive that finishes after the transport was disabled is routed here, because the
        /// receive callback goes to whatever state is current. Its errors are swallowed.
        /// </summary>
        public override void OnReceiveHandle(IAsyncResult result)
        {
            try
            {
                Context.OnReceive(result); 
            }
            catch
            {
            }
        }
    }
}
