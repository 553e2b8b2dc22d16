/*
 * Carries a core message together with the session GUID it belongs to, so listeners can ignore
 * other sessions.
 */
using System;

namespace QuadeDor
{
    internal class ExtentionMessageArgs : EventArgs
    {
        internal DRAREREX.Misc.Msg Message { get; private set; }
        internal Guid SessionGuid { get; private set; }

        internal ExtentionMessageArgs(DRAREREX.Misc.Msg message, Guid sessionGuid)
        {
            Message = message;
            SessionGuid = sessionGuid;
        }
    }
}
