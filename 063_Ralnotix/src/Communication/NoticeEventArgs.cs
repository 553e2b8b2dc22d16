using System;

namespace Ralnotix.Communication
{
    /// <summary>
    /// Send notice event argumrents.
    /// </summary>
    internal class NoticeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets notice level.
        /// </summary>
        /// <see cref="NoticeLevel"/>
        internal NoticeLevel Level { get; private set; }

        /// <summary>
        /// Gets message text.
        /// </summary>
        internal string Message { get; private set; }

        /// <summary>
        /// Constructor with event parameters.
        /// </summary>
        /// <param name="noticeLevel">notice level</param>
        /// <param name="message">message text</param>
        internal NoticeEventArgs(NoticeLevel noticeLevel, string message)
        {
            // Level and message are fixed at construction; handlers can read them but not change
            // them.
            Level = noticeLevel;
            Message = message;
        }
    }
}
