/*
 * A disposable connection with a readiness flag, Open, pushed event notifications and synchronous
 * packet exchange.
 */
using System;

namespace QuadeDor.Transport {
    interface IConnection : IDisposable {
        Boolean IsReady { get; }
        ConnectionParameters Parameters { get; }
        Boolean Open();

        event EventHandler<GalaxyEventArgs> EventRecieved;
        Packet DoCommandSync(Packet packet);
    }
}
