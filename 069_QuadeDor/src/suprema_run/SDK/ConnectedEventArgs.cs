/*
 * Event data for a connection event; it carries no values.
 */
using System;

namespace QuadeDor.suprema_run.SDK
{
    internal class ConnectedEventArgs : EventArgs
    {
        public ConnectedEventArgs() { }
    }
}
