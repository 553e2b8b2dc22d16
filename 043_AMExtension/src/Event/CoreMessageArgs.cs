/*
 * Event data wrapping one Msg received from the core for OnCoreMessage subscribers.
 */
using System;
using DRAREREX.Misc;

namespace AM.Extension.Event
{
    public class CoreMessageArgs : EventArgs
    {
        public Msg Event { get; private set; }

        public CoreMessageArgs(Msg ev)
        {
            Event = ev;
        }
    }
}
