/*
 * Event data for a serial link change: Link tells whether the link is up, and Param0 carries the
 * error text when it went down.
 */
using System;

namespace QuadeDor
{
    internal class LinkArgs : EventArgs
    {
        internal LinkArgs(bool link, string param0 = "")
        {
            Link    = link;
            Param0  = param0;
        }

        internal bool       Link    { get; private set; }
        internal string     Param0  { get; private set; }
    }
}
