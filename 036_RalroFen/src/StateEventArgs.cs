/*
 * Carries a state value and a text description for StateEventHandler events; the extension methods
 * build these args and invoke the handler only when it is non-null.
 */
using System;
namespace RalroFen {
  internal class StateEventArgs<T> {
    internal T      State        { get; private set; }
    internal string Description  { get; private set; }
    internal StateEventArgs(T state, string description) {
      State = state;
      Description = description;
    }
  }

  internal static class StateEventExt {
    internal static void Raise<T>(this StateEventHandler<T> handler, object sender, T state, string description) {
      if(handler != null) handler(sender, new StateEventArgs<T>(state, description));
    }
    /// <summary>
    /// String.Format runs before the null check, so a bad format string throws even with no
    /// subscribers.
    /// </summary>
    internal static void Raise<T>(this StateEventHandler<T> handler, object sender, T state, string fmt, params object[] args)
      { Raise(handler, sender, state, String.Format(fmt, args)); }
  }
}
