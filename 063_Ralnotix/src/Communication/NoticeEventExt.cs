using System;
using System.Diagnostics;

namespace Ralnotix.Communication
{
    /// <summary>
    /// Helper for event raise.
    /// </summary>    
    internal static class NoticeEventExt
    {
        /// <summary>
        /// Raise NoticeEvent.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">sender</param>
        /// <param name="args">event argumsnts</param>
        /// <returns>resul</returns>
        internal static bool Raise(this NoticeEvent handler, object sender, NoticeEventArgs args)
        {
            // A null handler means no subscribers; this counts as success and returns true.
            if(handler!=null) {
                try
                {
                    // A throwing subscriber stops the remaining subscribers in the invocation
                    // list, but the exception never reaches the raiser.
                    handler(sender, args);
                }
                catch(Exception exc)
                {
                    Trace.TraceError("NoticeEvent:handler:{0}", exc.Message);
                    // False reports only that a handler threw; the exception is traced and
                    // dropped.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Raise event.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">event sender</param>
        /// <param name="level">notice level</param>
        /// <param name="message">message text</param>
        /// <returns>result</returns>
        internal static bool Raise(this NoticeEvent handler, object sender, NoticeLevel level, string message)
        {
            return Raise(handler, sender, new NoticeEventArgs(level, message));
        }

        /// <summary>
        /// Raise notice event.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">event sender</param>
        /// <param name="level">notice level</param>
        /// <param name="format">message format</param>
        /// <param name="args">message paramters</param>
        /// <returns>result</returns>
        internal static bool Raise(this NoticeEvent handler, object sender, NoticeLevel level, string format, params object[] args)
        {
            // string.Format throws FormatException if the format has more placeholders than args,
            // and that exception is not caught here.
            return Raise(handler, sender, level, string.Format(format, args));
        }

        /// <summary>
        /// Raise info notice.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">message sender</param>
        /// <param name="message">message text</param>
        /// <returns>result</returns>
        internal static bool RaiseInfo(this NoticeEvent handler, object sender, string message)
        {
            return Raise(handler, sender, NoticeLevel.Info, message);
        }

        /// <summary>
        /// RaiseInfo.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">message sender</param>
        /// <param name="format">format text</param>
        /// <param name="args">message text</param>
        /// <returns>result</returns>
        internal static bool RaiseInfo(this NoticeEvent handler, object sender, string format, params object[] args)
        {
            return Raise(handler, sender, NoticeLevel.Info, format, args);
        }

        /// <summary>
        /// Raise warn.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">message sender</param>
        /// <param name="message">message text</param>
        /// <returns>result</returns>
        internal static bool RaiseWarn(this NoticeEvent handler, object sender, string message)
        {
            return Raise(handler, sender, NoticeLevel.Warn, message);
        }

        /// <summary>
        /// Raise warn.
        /// </summary>
        /// <param name="handler">event henfler</param>
        /// <param name="sender">event sender</param>
        /// <param name="format">format text</param>
        /// <param name="args">message paramters</param>
        /// <returns>result</returns>
        internal static bool RaiseWarn(this NoticeEvent handler, object sender, string format, params object[] args)
        {
            return Raise(handler, sender, NoticeLevel.Warn, format, args);
        }

        /// <summary>
        /// Raise exception warning.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">message sender</param>
        /// <param name="error">exception</param>
        /// <returns>result</returns>
        internal static bool RaiseWarn(this NoticeEvent handler, object sender, Exception error)
        {
            // Only the message is passed on; the exception type and stack trace are lost.
            return Raise(handler, sender, NoticeLevel.Warn, error.Message);
        }

        /// <summary>
        /// Raise error.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">event sender</param>
        /// <param name="message">message text</param>
        /// <returns>result</returns>
        internal static bool RaiseError(this NoticeEvent handler, object sender, string message)
        {
            return Raise(handler, sender, NoticeLevel.Error, message);
        }

        /// <summary>
        /// Raise error.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">event sender</param>
        /// <param name="format">format text</param>
        /// <param name="args">message paramters</param>
        /// <returns>result</returns>
        internal static bool RaiseError(this NoticeEvent handler, object sender, string format, params object[] args)
        {
            return Raise(handler, sender, NoticeLevel.Error, format, args);
        }

        /// <summary>
        /// Raise error.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">event sender</param>
        /// <param name="error">exception</param>
        /// <returns>result</returns>
        internal static bool RaiseError(this NoticeEvent handler, object sender, Exception error)
        {
            // The error must be non-null; a null exception throws before the event is raised.
            return Raise(handler, sender, NoticeLevel.Error, error.Message);
        }
    }
}
