/*
 * Fills the debug form's startup parameters from project resources: the Port text parsed as a
 * number, the notifyIcon resource, and LoggerCaption.
 */
namespace Calteto.Run
{
    public class ResourceWrapper : DebugForm.StartupParameters
    {

        /// <summary>
        /// ushort.Parse throws when Port is not a whole number from 0 to 65535; for example,
        /// "70000" overflows.
        /// </summary>
        public ResourceWrapper()
            :
                base(
                    ushort.Parse(global::Calteto.Properties.Resources.Port),
                    global::Calteto.Properties.Resources.notifyIcon,
                    global::Calteto.Properties.Resources.LoggerCaption)
        {
        }


    }
}
