using DRAREREX.IIDK;
using System.Windows.Forms;

namespace DebugForm
{
    public static class Utility
    {
        /// <summary>
        /// Create new Intellect connector.
        /// Use it to setup and start native Intellect.
        /// </summary>
        /// <returns>
        /// New connector object.
        /// </returns>
        public static IIntellectConnector CreateNativeConnector()
        {
            return new IntellectConnector();
        }

        /// <summary>
        /// Enable dump mechanism.
        /// </summary>
        public static void EnableDumpCollector()
        {
            // Run is called only while DumpEnable is false, so repeated calls do not start it
            // again.
            if (!DumpCollector.DumpEnable)
            {
                DumpCollector.Run();
            }
        }
    }
}
