/*
 * Common base of the transport states. It keeps the context that the states act on, and it reports
 * each state change to the context's handler. The report carries the state's Action name, a
 * formatted description and the local port and address.
 */
using System.Collections.Generic;
using Zenbebex.SPC.run.Contracts;
using Zenbebex.SPC.run.Contracts.States;
using Zenbebex.SPC.run.Properties;

namespace Zenbebex.SPC.run.States
{
    internal abstract class TransportStateBase : ITransportState
    {
        protected ITransportStateContext Context { get; private set; }

        /// <summary>
        /// The name passed as the first argument of Handler.Notify, for example "ENABLE".
        /// </summary>
        protected abstract string Action { get; }

        internal TransportStateBase(ITransportStateContext context)
        {
            Context = context;
        }

        public abstract void OnEnableHandle();

        public abstract void OnDisableHandle();

        public abstract void OnSendHandle(ITransportMessage message);

        public abstract void OnReceiveHandle(System.IAsyncResult result);

        /// <summary>
        /// Called by the context's State setter. With no handler set, which is the case for the
        /// state the constructor assigns before SetHandler runs, nothing is reported and Address
        /// isn't read.
        /// </summary>
        public virtual void Notify()
        {
            if (Context.Handler != null)
            {
                var args = new Dictionary<string, object>
                {
                    {"port", Context.Address.Port},
                    {"ip_address", Context.Address.Address}
                };

                var description = string.Format(Resources.TransportState_DescriptionFormat,
                    Context.Address.Address, Context.Address.Port);
                Context.Handler.Notify(Action, description, args);
            }
        }
    }
}
