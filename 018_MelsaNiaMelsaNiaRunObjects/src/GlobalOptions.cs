/*
 * Holds a process-wide flag, true by default, whose reads and writes all go through one lock
 * object, so threads sharing it never read it halfway through an update.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class GlobalOptions
    {
        private static object _sendCmdFailForUserUpdateLocker = new object();

        private static bool _sendCmdFailForUserUpdate = true;

        internal static bool SendCmdFailForUserUpdate
        {
            get
            {
                lock (_sendCmdFailForUserUpdateLocker)
                {
                    return _sendCmdFailForUserUpdate;
                }
            }
            set
            {
                lock (_sendCmdFailForUserUpdateLocker)
                {
                    _sendCmdFailForUserUpdate = value;
                }
            }
        }
    }
}
