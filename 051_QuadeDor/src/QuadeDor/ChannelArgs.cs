/*
 * Event arguments that carry a single read-only value of type T.
 */
using System;

namespace QuadeDor
{
    internal class ChannelArgs<T> : EventArgs
    {
        internal readonly T Data;

        internal ChannelArgs(T data)
        {
            Data = data;
        }
    }
}
