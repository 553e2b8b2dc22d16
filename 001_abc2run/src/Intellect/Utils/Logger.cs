using System;
using log4net;

namespace abc_2_run.Intellect.Utils
{
    /// <summary>ILogger of the communication classes written to the log4net logger of the given name.</summary>
    internal class Logger : Communication.ILogger
    {
        readonly ILog _log;

        public Logger(string name)
        {
            _log = LogManager.GetLogger(name);
        }

        public void Debug(Func<string> func)
        {
            if (_log.IsDebugEnabled) _log.Debug(func());
        }

        public void Error(Func<string> func)
        {
            if (_log.IsErrorEnabled) _log.Error(func());
        }
    }
}
