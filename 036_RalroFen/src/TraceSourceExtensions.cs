/*
 * Adds level-named shortcuts to TraceSource: Warning, Error, Information and WriteLine (Verbose)
 * each come in a caller-tagged form and a format form, all with event id 0. The tagged form
 * prefixes the message with the calling member's name, which the compiler fills in through
 * CallerMemberName. The last region forwards TraceData, TraceEvent and TraceTransfer to
 * TraceSource's own methods unchanged.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace RalroFen
{
    public static class TraceSourceExtensions
    {
        #region Trace warnings

        /// <summary>
        /// Builds " caller : message"; for example, Warning("no reply") called from Connect logs "
        /// Connect : no reply", and with no message only " Connect" is written. A call with exactly
        /// two string arguments binds the second one to caller rather than to the format overload.
        /// </summary>
        public static void Warning(this TraceSource traceSource, string message = null, [CallerMemberName] string caller = "")
        {
            string resultFormat = (message == null ? " {0}" : " {0} : {1}");

            traceSource.TraceEvent(TraceEventType.Warning, 0,
                String.Format(resultFormat, caller, message)
                );
        }

        /// <summary>
        /// The format and arguments are handed to TraceSource.TraceEvent unformatted.
        /// </summary>
        public static void Warning(this TraceSource traceSource, string format, params object[] args)
        {
            traceSource.TraceEvent(TraceEventType.Warning, 0, format, args);
        }

        #endregion

        #region Trace errors

        public static void Error(this TraceSource traceSource, string message = null, [CallerMemberName] string caller = "")
        {
            string resultFormat = (message == null ? " {0}" : " {0} : {1}");

            traceSource.TraceEvent(TraceEventType.Error, 0,
                String.Format(resultFormat, caller, message)
                );
        }

        public static void Error(this TraceSource traceSource, string format, params object[] args)
        {
            traceSource.TraceEvent(TraceEventType.Error, 0, format, args);
        }

        #endregion

        #region Trace information

        public static void Information(this TraceSource traceSource, string message = null, [CallerMemberName] string caller = "")
        {
            string resultFormat = (message == null ? " {0}" : " {0} : {1}");

            traceSource.TraceEvent(TraceEventType.Information, 0,
                String.Format(resultFormat, caller, message)
                );
        }

        public static void Information(this TraceSource traceSource, string format, params object[] args)
        {
            // TraceInformation also emits an Information event with id 0, matching the tagged
            // overload.
            traceSource.TraceInformation(format, args);
        }

        #endregion

        #region Trace manual

        public static void WriteLine(this TraceSource traceSource, string message = null, [CallerMemberName] string caller = "")
        {
            string resultFormat = (message == null ? " {0}" : " {0} : {1}");

            // Written at Verbose level, so these lines appear only when the source's switch lets
            // Verbose events through.
            traceSource.TraceEvent(TraceEventType.Verbose, 0,
                String.Format(resultFormat, caller, message)
                );
        }

        public static void WriteLine(this TraceSource traceSource, string format, params object[] args)
        {
            traceSource.TraceEvent(TraceEventType.Verbose, 0, format, args);
        }

        #endregion

        #region TraceSource wrappers

        public static void TraceData(this TraceSource traceSource, TraceEventType eventType, int id, params object[] data)
        {
            // Inside the method the call binds to TraceSource's instance method, which C# prefers
            // over an extension with the same signature, so this forwards once rather than
            // recursing.
            traceSource.TraceData(eventType, id, data);
        }
        public static void TraceData(this TraceSource traceSource, TraceEventType eventType, int id, object data)
        {
            traceSource.TraceData(eventType, id, data);
        }
        
        public static void TraceEvent(this TraceSource traceSource, TraceEventType eventType, int id)
        {
            traceSource.TraceEvent(eventType, id);
        }

        public static void TraceEvent(this TraceSource traceSource, TraceEventType eventType, int id, string message)
        {
            traceSource.TraceEvent(eventType, id, message);
        }

        public static void TraceEvent(this TraceSource traceSource, TraceEventType eventType, int id, string format, params object[] args)
        {
            traceSource.TraceEvent(eventType, id, format, args);
        }

        public static void TraceTransfer(this TraceSource traceSource, int id, string message, Guid relatedActivityId)
        {
            traceSource.TraceTransfer(id, message, relatedActivityId);
        }

        #endregion
    }
}
