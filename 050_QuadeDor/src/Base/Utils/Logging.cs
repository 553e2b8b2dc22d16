using log4net;

namespace QuadeDor.Base.Utils
{
    /// <summary>
    /// The program's log.
    /// </summary>
    internal static class Logging
    {
        public static readonly ILog Log = LogManager.GetLogger("keywatcher_run");
    }
}
