/*
 * Static logging front end over log4net. Init loads a config file found beside the executing
 * assembly and binds a logger for the given type. The Info, Debug, Error, Fatal and Warn overloads
 * wrap their input in a deferred string factory, so formatting or ToString runs only when that
 * factory is invoked. writeLog is the shared sink: it adds the prefix, echoes the text to Trace
 * and passes it to the chosen log4net call. Init must run before any level property or log call,
 * because they all read _log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace CSharpRunUtils
{
    static partial class Logging
    {
        /// <summary>
        /// Null until Init; once set, later Init calls return at once and keep the first prefix and
        /// config.
        /// </summary>
        static ILog _log;
        private static string _prefix;

        internal static bool IsEnable { get; set; }

        internal static bool IsInfoEnable
        {
            get { return _log.IsInfoEnabled; }
        }

        internal static bool IsDebugEnable
        {
            get { return _log.IsDebugEnabled; }
        }

        internal static bool IsErrorEnable
        {
            get { return _log.IsErrorEnabled; }
        }

        internal static bool IsFatalEnable
        {
            get { return _log.IsFatalEnabled; }
        }

        internal static bool IsWarnEnable
        {
            get { return _log.IsWarnEnabled; }
        }

        public static void Init(string prefix, Type type)
        {
            if (_log != null)
                return;

            IsEnable = true;
            _prefix = prefix;

            // Two candidate config paths, tried in order. For an assembly at C:\app\svc.exe they
            // are C:\app\svc.config and C:\app\svc.exe.config.
            string[] paths = new[]
            {
                Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config"),
                string.Format("{0}.config", Assembly.GetExecutingAssembly().Location)
            };

            // The first file that exists is configured and watched for changes, which ends the
            // loop. A missing file throws, its message is printed to the console and the next path
            // is tried. If neither exists, log4net stays unconfigured but the logger is still
            // created.
            foreach (var path in paths)
            {
                try
                {
                    if (File.Exists(path))
                    {
                        XmlConfigurator.ConfigureAndWatch(new FileInfo(path));
                        break;
                    }
                    else
                        throw new FileNotFoundException(string.Format("File '{0}' not found", path));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Init log4net: " + ex.Message);
                }
            }

            _log = LogManager.GetLogger(type);
            Info(() => "=====LOG INIT=====");
        }

        #region Info
        /// <summary>
        /// Calling ToString inside the lambda delays it until the message factory is evaluated in
        /// writeLog.
        /// </summary>
        public static void Info(object obj)
        {
            Info((()=> obj.ToString()));
        }

        public static void Debug(object obj)
        {
            Debug((()=> obj.ToString()));
        }

        public static void Error(object obj)
        {
            Error((()=> obj.ToString()));
        }

        public static void Fatal(object obj)
        {
            Fatal((()=> obj.ToString()));
        }

        public static void Warn(object obj)
        {
            Warn((()=> obj.ToString()));
        }

        public static void Info(string format, params object[] args)
        {
            Info((()=> String.Format(format, args)));
        }

        public static void Debug(string format, params object[] args)
        {
            Debug((()=> String.Format(format, args)));
        }

        public static void Error(string format, params object[] args)
        {
            Error((()=> String.Format(format, args)));
        }

        public static void Fatal(string format, params object[] args)
        {
            Fatal((()=> String.Format(format, args)));
        }

        public static void Warn(string format, params object[] args)
        {
            Warn((()=> string.Format(format, args)));
        }
        #endregion

        /// <summary>
        /// Evaluates the message factory, prepends the prefix stored by Init, writes the result to
        /// Trace, then hands the same text to func.
        /// </summary>
        private static void writeLog(Action<string> func, Func<string> funcString)
        {
            var logMsg = _prefix + funcString();
            Trace.WriteLine(logMsg);
            func(logMsg);
        }
    }
}
