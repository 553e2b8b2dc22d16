/*
 * Context for transport states, holding the current state, the change handler, the address and the
 * init, bind, receive, send and close steps that states invoke.
 */
using System;
using System.Net;

namespace Zenbebex.SPC.run.Contracts.States
{
    internal interface ITransportStateContext : IStateContext<ITransportState>
    {
        IStateChangeHandler Handler { get; }
        IPEndPoint Address { get; }

        void Init();
        void Bind();
        void BeginReceive();
        void OnReceive(IAsyncResult result);
        void Close();
        void BeginSend(ITransportMessage message);
    }
}
