using System;

namespace Ralnotix.Communication
{
    /// <summary>
    /// Datagram event args.
    /// </summary>
    class PacketEventArgs : EventArgs
    {
        /// <summary>
        /// gets data packet
        /// </summary>
        internal Packet Packet { get; private set; }

        /// <summary>
        /// Gets or sets reply message.
        /// </summary>
        internal RalnotixMsg ReplyMsg { get; set; }

        /// <summary>
        /// Datagram constructor
        /// </summary>
        /// <param name="packet">data packet</param>
        internal PacketEventArgs(Packet packet)
        {
            // ReplyMsg starts null; a handler sets it to override the default acknowledgement.
            Packet = packet;
        }
    }
}
