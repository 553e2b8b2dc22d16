/*
 * Wraps one Packet as event data for handlers that receive packets.
 */
using System;

namespace QuadeDor
{
    internal class DataArgs : EventArgs
    {
        internal DataArgs(Packet packet)
        {
            Packet = packet;
        }

        internal Packet Packet { get; private set; }
    }
}
