/*
 * Event arguments that carry one parsed Event, set in the constructor and read-only to callers
 * afterwards.
 */
using System;
using QuadeDor.Parsing;

namespace QuadeDor.Transport
{
    internal class GalaxyEventArgs : EventArgs
    {
        internal Event ReceivedEvent { get; private set; }

        public GalaxyEventArgs(Event receivedEvent)
        {
            ReceivedEvent = receivedEvent;
        }
    }
}
