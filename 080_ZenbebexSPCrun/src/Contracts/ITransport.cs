/*
 * Contract for a transport that is enabled on a local endpoint, sends messages, raises an event
 * for received ones, and is disabled.
 */
using System.Net;
using Zenbebex.SPC.run.Utils.EventArgs;

namespace Zenbebex.SPC.run.Contracts
{
    internal interface ITransport
    {
        event DataEventHandler<ITransportMessage> OnReceiveMessage;

        void Enable(IPEndPoint local);
        void Disable();
        void Send(ITransportMessage message);
    }
}
