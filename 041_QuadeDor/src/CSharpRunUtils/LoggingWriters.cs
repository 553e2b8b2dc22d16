// The other half of CSharpRunUtils.Logging (003_QuadeDor src/CSharpRunUtils/Logging.cs), which no
// part holds: the writers by level, each taking its text lazily. Linked with that file into each
// part that uses the class.
using System;

namespace CSharpRunUtils
{
    static partial class Logging
    {
        public static void Info(Func<string> text) { if (IsEnable && _log.IsInfoEnabled) writeLog(_log.Info, text); }
        public static void Debug(Func<string> text) { if (IsEnable && _log.IsDebugEnabled) writeLog(_log.Debug, text); }
        public static void Error(Func<string> text) { if (IsEnable && _log.IsErrorEnabled) writeLog(_log.Error, text); }
        public static void Fatal(Func<string> text) { if (IsEnable && _log.IsFatalEnabled) writeLog(_log.Fatal, text); }
        public static void Warn(Func<string> text) { if (IsEnable && _log.IsWarnEnabled) writeLog(_log.Warn, text); }
    }
}
