/*
 * Transport state contract: each state reacts to enable, disable, send and completed asynchronous
 * receive calls.
 */
using System;

namespace Zenbebex.SPC.run.Contracts.States
{
    internal interface ITransportState : IState
    {
        void OnEnableHandle();
        void OnDisableHandle();
        void OnSendHandle(ITransportMessage message);
        void OnReceiveHandle(IAsyncResult result);
    }
}
