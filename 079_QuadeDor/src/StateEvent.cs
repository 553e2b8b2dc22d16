/*
 * Defines a generic event whose arguments carry a state value and an optional description, and
 * extension methods that raise it and do nothing when no handler is attached.
 */
using System;

namespace QuadeDor
{
    internal class StateEventArgs<T> : EventArgs
    {
        internal T State { get; set; }
        internal string Description { get; set; }

        internal StateEventArgs(T state, string description)
        {
            State = state;
            Description = description;
        }
    }

    /// <summary>A change of state of type T, with its description.</summary>
    internal delegate void StateEvent<T>(object sender, StateEventArgs<T> e);

    internal static class StateEventExt
    {
        /// <summary>
        /// Builds the arguments from the state and description before invoking the handler.
        /// </summary>
        internal static void Raise<T>(this StateEvent<T> handler, object sender, T state, string description = null)
        {
            handler?.Invoke(sender, new StateEventArgs<T>(state, description));
        }
        internal static void Raise<T>(this StateEvent<T> handler, object sender, StateEventArgs<T> args)
        {
            handler?.Invoke(sender, args);
        }
    }
}
