/*
 * Provides named trace sources that share one service name and root id, cached so each name maps
 * to a single source. Initialize must run before Get, which throws InvalidOperationException until
 * then. Calling Initialize again replaces the cache. Each level has a format-and-arguments
 * overload and a message overload that prefixes the calling member's name.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.Infrastructure
{
    internal class Diagnostics : TraceSource
    {
        private static ConcurrentDictionary<String, Diagnostics> _tracers;
        private static String _id;
        private static String _name;

        internal static void Initialize(String rootId, String name)
        {
            _tracers = new ConcurrentDictionary<String, Diagnostics>();
            _id = rootId;
            _name = name;
        }

        internal static Diagnostics Get(String name)
        {
            #region Preconditions
            if (_tracers == null) throw new InvalidOperationException("Diagnostics not initilaize");
            #endregion
            // GetOrAdd returns the cached source for a name that has been seen before. For
            // example, after Initialize("7", "Svc"), Get("ACE") gives a source named
            // "Svc[7][ACE]".
            return _tracers.GetOrAdd(name, n => new Diagnostics(n));
        }

        /// <summary>
        /// The name format reads the static fields, so sources are named with the values of the
        /// most recent Initialize; SourceLevels.All lets every level through.
        /// </summary>
        private Diagnostics(String name) : base(String.Format("{0}[{1}][{2}]", _name, _id, name), SourceLevels.All) { }
        public void Warning(String format, params Object[] args) => TraceEvent(TraceEventType.Warning, 0, format, args);
        /// <summary>
        /// A null message yields " Caller" and a non-null one " Caller : message". For example,
        /// "timeout" from a member named Sync yields " Sync : timeout".
        /// </summary>
        public void Warning(String message = null, [CallerMemberName] String caller = "") => TraceEvent(TraceEventType.Warning, 0, String.Format(message == null ? " {0}" : " {0} : {1}", caller, message));
        public void Error(String format, params Object[] args) => TraceEvent(TraceEventType.Error, 0, format, args);
        public void Error(String message = null, [CallerMemberName] String caller = "") => TraceEvent(TraceEventType.Error, 0, String.Format(message == null ? " {0}" : " {0} : {1}", caller, message));
        /// <summary>
        /// TraceInformation emits the event at Information level, matching the other Information
        /// overload.
        /// </summary>
        public void Information(String format, params Object[] args) => TraceInformation(format, args);
        public void Information(String message = null, [CallerMemberName] String caller = "") => TraceEvent(TraceEventType.Information, 0, String.Format(message == null ? " {0}" : " {0} : {1}", caller, message));
        /// <summary>
        /// WriteLine traces at Verbose level.
        /// </summary>
        public void WriteLine(String format, params Object[] args) => TraceEvent(TraceEventType.Verbose, 0, format, args);
        public void WriteLine(String message = null, [CallerMemberName] String caller = "") => TraceEvent(TraceEventType.Verbose, 0, String.Format(message == null ? " {0}" : " {0} : {1}", caller, message));
    }
}
#pragma warning restore CC0091 // Use static method
