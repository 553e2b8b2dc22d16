using QuadeDor.CerberusProRun;
using DebugForm;

namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// враппер для интеллекта
    /// </summary>
    public class ResourceWrapper : StartupParameters
    {
        /// <summary>
        /// Supplies the fixed host port constant, the tray icon and the log window caption to the
        /// base startup parameters.
        /// </summary>
        public ResourceWrapper() : base(IntellectConst.PORT, Properties.Resources.NotifyIcon, Properties.Resources.LoggerCaption)
        {
        }
    }
}
