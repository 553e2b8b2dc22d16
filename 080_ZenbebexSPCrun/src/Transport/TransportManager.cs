/*
 * Chooses and builds the transport for a layer, with the state-change handler already attached,
 * and disables a transport while tolerating a null one.
 */
using System;
using Zenbebex.SPC.run.Contracts;
using Zenbebex.SPC.run.Contracts.States;

namespace Zenbebex.SPC.run.Transport
{
    internal class TransportManager
    {
        /// <summary>
        /// An unknown TransportLayer value throws NotImplementedException.
        /// </summary>
        internal static TransportBase Create(TransportLayer layer, IStateChangeHandler handler)
        {
            switch (layer)
            {
                case TransportLayer.Udp:
                    return new UdpTransport().SetHandler(handler);

                case TransportLayer.Tcp:
                    return new TcpTransport().SetHandler(handler);

                default:
                    throw new NotImplementedException("Unknown transport layer");
            }
        }

        /// <summary>
        /// A null transport is ignored. Otherwise the call goes through Disable, so the current
        /// state decides what closing means.
        /// </summary>
        internal static void TryDisabled(TransportBase transport)
        {
            if (transport == null)
            {
                return;
            }

            transport.Disable();
        }
    }
}
