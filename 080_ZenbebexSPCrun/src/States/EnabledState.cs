/*
 * The working transport state. Sends are passed to the socket, and each completed receive is
 * handled and then followed by a new one. Disabling closes the socket and returns to the disabled
 * state, or moves to the failure state if Close throws.
 */
using System;
using Zenbebex.SPC.run.Contracts;
using Zenbebex.SPC.run.Contracts.States;

namespace Zenbebex.SPC.run.States
{
    internal class EnabledState : TransportStateBase
    {
         internal EnabledState(ITransportStateContext context)
            : base(context)
        {
        }

        protected override string Action
        {
            get { return "ENABLE"; }
        }

        public override void OnEnableHandle()
        {
        }

        public override void OnDisableHandle()
        {
            try
            {
                Context.Close();
                Context.State = new DisabledState(Context);
            }
            catch
            {
                Context.State = new FailureState(Context);
            }
        }

        /// <summary>
        /// Only this state passes sends on. The disabled and failure states drop them silently.
        /// </summary>
        public override void OnSendHandle(ITransportMessage message)
        {
            Context.BeginSend(message);
        }

        public override void OnReceiveHandle(IAsyncResult result)
        {
            try
            {
                // A new receive is started only after the finished one is processed, so there is
                // one pending receive per cycle.
                Context.OnReceive(result);
                Context.BeginReceive();
            }
            catch (Exception ex)
            {
                // The exception is written to the console so it doesn't escape into the socket's
                // callback thread.
                Console.WriteLine(ex);
            }
        }
    
    }
}
