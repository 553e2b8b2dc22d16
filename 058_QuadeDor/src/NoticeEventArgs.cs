/*
 * Event data carrying one message string, set only by the constructor.
 */
using System;

namespace QuadeDor
{
    class NoticeEventArgs : EventArgs
    {
        internal string Message { get; private set; }

        internal NoticeEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
