/*
 * Carries a status or prompt text from a capturer's Notification event to its handlers.
 */
using System;

namespace ExtensionLib.FingerprintsCapture
{
    internal class NotificationEventArgs : EventArgs
    {
        internal string Message { get; private set; }

        internal NotificationEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
