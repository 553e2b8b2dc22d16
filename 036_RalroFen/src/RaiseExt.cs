/*
 * Null-safe event raising: the handler is called only when it has subscribers, with
 * EventArgs.Empty or the given args.
 */
using System;
namespace RalroFen {
  internal static class RaiseExt {
    internal static void Raise(this EventHandler handler, object sender) {
      if(handler != null) handler(sender, EventArgs.Empty);
    }
    internal static void Raise<T>(this EventHandler<T> handler, object sender, T args) {
      if(handler != null) handler(sender, args);
    }
  }
}
