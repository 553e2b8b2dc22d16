/*
 * Static wrapper around one log4net logger. Init configures log4net from a config file next to the
 * executing assembly and obtains the logger; the IsXxxEnable properties read that logger, so they
 * need Init first. The object and format overloads wrap their text in a delegate, so the string is
 * built only when the delegate runs. writeLog adds the prefix, writes the text to Trace, then
 * hands it to the given log call.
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
		/// Containing log
		/// </summary>
		private static ILog _log;
		/// <summary>
		/// Prefix for messages in log
		/// </summary>
		private static string _prefix;

		/// <summary>
		/// Enable log
		/// </summary>
		internal static bool IsEnable { get; set; }
		/// <summary>
		/// Log is enable info
		/// </summary>
		internal static bool IsInfoEnable { get { return _log.IsInfoEnabled; } }
		/// <summary>
		/// Log is enable debug
		/// </summary>
		internal static bool IsDebugEnable { get { return _log.IsDebugEnabled; } }
		/// <summary>
		/// Log is enable error
		/// </summary>
		internal static bool IsErrorEnable { get { return _log.IsErrorEnabled; } }
		/// <summary>
		/// Log is enable fatal
		/// </summary>
		internal static bool IsFatalEnable { get { return _log.IsFatalEnabled; } }
		/// <summary>
		/// Log is enable warn
		/// </summary>
		internal static bool IsWarnEnable { get { return _log.IsWarnEnabled; } }

		/// <summary>
		/// Initializing log
		/// </summary>
		/// <param name="prefix">Prefix for messages in log</param>
		/// <param name="type">Type of containing class</param>
		public static void Init(string prefix, Type type)
		{
			// Only the first call takes effect; later calls keep the first prefix and logger type.
			if (_log != null)
			{
				return;
			}
			IsEnable = true;
			_prefix = prefix;
			// There are two candidate paths: the assembly path with .exe or .run replaced by
			// .config, then the full path with .config appended. For example, app.exe gives
			// app.config, then app.exe.config.
			var files = new[]
			{
				Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config"),
				string.Format("{0}.config", Assembly.GetExecutingAssembly().Location)
			};
			foreach (var file in files)
			{
				try
				{
					// The first file that exists is loaded and watched for changes, and the search
					// stops there. A missing file or a load error is printed to the console, and
					// the next candidate is tried.
					if (File.Exists(file))
					{
						XmlConfigurator.ConfigureAndWatch(new FileInfo(file));
						break;
					}
					else
					{
						throw new FileNotFoundException(string.Format("File '{0}' not found", file));
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("Init log4net: " + e.Message);
				}
			}
			// The logger is obtained even when no config file was found.
			_log = LogManager.GetLogger(type);
			Info(()=>"=====LOG INIT=====");
		}

		#region Write info

		public static void Info(object obj)
		{
			Info(() => obj.ToString());
		}

		public static void Debug(object obj)
		{
			Debug(() => obj.ToString());
		}

		public static void Error(object obj)
		{
			Error(() => obj.ToString());
		}

		public static void Fatal(object obj)
		{
			Fatal(() => obj.ToString());
		}

		public static void Warn(object obj)
		{
			Warn(() => obj.ToString());
		}

		public static void Info(string format, params object[] args)
		{
			Info(() => string.Format(format, args));
		}

		public static void Debug(string format, params object[] args)
		{
			Debug(() => string.Format(format, args));
		}

		public static void Error(string format, params object[] args)
		{
			Error(() => string.Format(format, args));
		}

		public static void Fatal(string format, params object[] args)
		{
			Fatal(() => string.Format(format, args));
		}

		public static void Warn(string format, params object[] args)
		{
			Warn(() => string.Format(format, args));
		}

		#endregion

		#region Write function

		private static void writeLog(Action<string> func, Func<string> funcString)
		{
			var text = _prefix + funcString();
			System.Diagnostics.Trace.WriteLine(text);
			func(text);
		}

		#endregion
	}
}
