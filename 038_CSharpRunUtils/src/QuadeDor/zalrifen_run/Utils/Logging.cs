/*
 * Static front for one log4net logger that adds a prefix to every message and copies it to Trace.
 * Init must run before anything else, since the level properties read the logger directly, and
 * later Init calls are ignored. The object and format overloads wrap their work in a lambda and
 * pass it on, so ToString or String.Format runs inside the lambda-taking overloads rather than at
 * the call site.
 */
using log4net;
using System;
using System.Diagnostics;

namespace QuadeDor.zalrifen_run.Utils {
    internal static partial class Logging {
        private static ILog _log = null;
        private static String _prefix = null;

        internal static Boolean IsEnable { 
            get;
            set; 
        }

        /// <summary>
        /// Reads the logger that Init sets; before Init it is null and these properties throw
        /// NullReferenceException.
        /// </summary>
        internal static Boolean IsInfoEnable {
            get {
                return _log.IsInfoEnabled;
            }
        }

        internal static Boolean IsDebugEnable {
            get {
                return _log.IsDebugEnabled;
            }
        }

        internal static Boolean IsErrorEnable {
            get {
                return _log.IsErrorEnabled;
            }
        }

        internal static Boolean IsFatalEnable {
            get {
                return _log.IsFatalEnabled;
            }
        }

        internal static Boolean IsWarnEnable {
            get {
                return _log.IsWarnEnabled;
            }
        }

        public static void Init(String prefix, Type type) {
            // Only the first call takes effect, so the prefix and logger type cannot be changed
            // later.
            if (_log != null)
                return;

            IsEnable = true;
            _prefix = prefix;
            _log = LogManager.GetLogger(type);
            Info(() => "=====LOG INIT=====");
        }

        public static void Info(Object obj) {
            Info(() => obj.ToString());
        }

        public static void Debug(Object obj) {
            Debug(() => obj.ToString());
        }

        public static void Error(Object obj) {
            Error(() => obj.ToString());
        }

        public static void Fatal(Object obj) {
            Fatal(() => obj.ToString());
        }

        public static void Warn(Object obj) {
            Warn(() => obj.ToString());
        }

        public static void Info(String format, params Object[] args) {
            Info(() => String.Format(format, args));
        }

        public static void Debug(String format, params Object[] args) {
            Debug(() => String.Format(format, args));
        }

        public static void Error(String format, params Object[] args) {
            Error(() => String.Format(format, args));
        }

        public static void Fatal(String format, params Object[] args) {
            Fatal(() => String.Format(format, args));
        }

        public static void Warn(String format, params Object[] args) {
            Warn(() => String.Format(format, args));
        }

        private static void writeLog(Action<String> func, Func<String> funcString) {
            // A null prefix, as before Init, is concatenated as empty. Trace receives the same
            // prefixed text that func gets.
            String logText = _prefix + funcString();
            Trace.WriteLine(logText);
            func(logText);
        }
    }
}
