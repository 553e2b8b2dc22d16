/*
 * Carries a change's number, item and ChangeType to SprChangeEvent handlers. Raise builds the args
 * and calls the delegate only when it has subscribers, so callers need no null check.
 */
using System;

namespace QuadeDor
{
    internal class SprChangeEventArgs<T>
    {
        internal ChangeType ChangeType { get; private set; }
        internal T Item { get; private set; }
        internal int Number { get; private set; }

        internal SprChangeEventArgs(int number, T item, ChangeType changeType)
        {
            Number = number;
            Item = item;
            ChangeType = changeType;
        }
    }

    internal static class SprChangeEventExt
    {
        internal static void Raise<T>(this SprChangeEvent<T> handler, Object sender, int number, T item, ChangeType changeType)
        {
            if (handler != null)
                handler(sender, new SprChangeEventArgs<T>(number, item, changeType));
        }
    }
}
