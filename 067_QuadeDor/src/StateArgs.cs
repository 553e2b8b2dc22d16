/*
 * Event data carrying one flag, IsMainStateChanged, fixed at construction and read-only
 * afterwards.
 */
using System;

namespace QuadeDor
{
    sealed class StateArgs : EventArgs
    {
        internal bool IsMainStateChanged { get; private set; }

        internal StateArgs(bool isMainStateChanged)
        {
            IsMainStateChanged = isMainStateChanged;
        }
    }
}
