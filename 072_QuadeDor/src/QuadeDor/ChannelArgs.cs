/*
 * Event arguments that carry one info string, plus a helper that raises an event only when it has
 * subscribers.
 */
using System;

namespace QuadeDor
{
    internal sealed class ChannelArgs : EventArgs
    {
        internal readonly string Info;

        internal ChannelArgs(string info)
        {
            Info = info;
        }
    }

    internal static class EventExtension
    {
        /// <summary>
        /// With no handlers attached it does nothing and returns false; otherwise handlers run
        /// synchronously on the caller's thread before it returns true.
        /// </summary>
        internal static bool Raise<T>(this EventHandler<T> theEvent, object source, T args) where T : EventArgs
        {
            if (theEvent != null)
            {
                theEvent.Invoke(source, args);
                return true;
            }
            return false;
        }
    }
}
