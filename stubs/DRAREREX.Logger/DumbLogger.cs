// Stand-in for the core SDK's logger library (DRAREREX.Logger), which can't be had: DumbLogger is
// the log4net ILog a program falls back to when its log4net config is missing; it writes every
// entry to the console.
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace DRAREREX.Logger
{
    public class DumbLogger : LogImpl
    {
        static Hierarchy s_hierarchy;

        static ILogger consoleLogger()
        {
            lock (typeof(DumbLogger))
            {
                if (s_hierarchy == null)
                {
                    s_hierarchy = (Hierarchy)LogManager.CreateRepository("DRAREREX.Logger.DumbLogger");
                    var layout = new PatternLayout("%date{HH:mm:ss.fff} %-5level %message%newline");
                    var appender = new ConsoleAppender { Layout = layout };
                    appender.ActivateOptions();
                    BasicConfigurator.Configure(s_hierarchy, appender);
                }
            }
            return s_hierarchy.GetLogger("DumbLogger");
        }

        public DumbLogger() : base(consoleLogger()) { }
    }
}
