/*
 * Carries a text notice to subscribers: NoticeEventArgs wraps the message, and the Raise
 * extensions invoke a NoticeEventHandler only when it is not null, so callers can raise without a
 * null check.
 */
using System;

namespace RalroFen
{
    /// <summary>
    /// Делегат для отображения сервисных сообщений
    /// </summary>
    public delegate void NoticeEventHandler(object sender, NoticeEventArgs e);

    /// <summary>
    /// Содержит сообщение для отображения
    /// </summary>
    public class NoticeEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public NoticeEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Расширения для делегата NoticeEvent
    /// </summary>
    public static class NoticeEventExt
    {
        public static void Raise(this NoticeEventHandler handler, object sender, string message)
        {
            if (handler != null)
            {
                handler(sender, new NoticeEventArgs(message));
            }
        }

        public static void Raise(this NoticeEventHandler handler, object sender, string format, params object[] args)
        {
            // The message is formatted before the null check in the other overload, so
            // String.Format runs, and can throw, even when nobody is subscribed.
            Raise(handler, sender, String.Format(format, args));
        }
    }
}
