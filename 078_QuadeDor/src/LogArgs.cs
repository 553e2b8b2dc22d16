/*
 * Carries one line of log text as event data for handlers.
 */
using System;

namespace QuadeDor
{
    internal class LogArgs : EventArgs
    {
        internal LogArgs(string text)
        {
            Text = text;
        }

        internal string Text { get; private set; }
    }
}
