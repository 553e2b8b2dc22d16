/*
 * Carries one ParadoxEvent as the payload of a .NET event.
 */
using System;

namespace QuadeDor
{
    internal class ParadoxEventArgs : EventArgs
    {
        internal ParadoxEvent Event { get; private set; }

        internal ParadoxEventArgs(ParadoxEvent ev)
        {
            Event = ev;
        }
    }
}
