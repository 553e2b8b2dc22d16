/*
 * Carries a Modification to event handlers inside ModifiedEventArgs. The Raise extension skips the
 * call when no handler is attached, so callers can raise the event without a null check.
 */
using System;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal class ModifiedEventArgs : EventArgs
    {
        internal Modification Modification { get; private set; }

        internal ModifiedEventArgs(Modification modification) => this.Modification = modification;
    }

    internal static class ModifiedEventExt
    {
        public static void Raise(this ModifiedEventHandler handler, Object sender, Modification modification)
        {
            if (handler != null) handler(sender, new ModifiedEventArgs(modification));
        }
    }
}
#pragma warning restore CC0091 // Use static method
