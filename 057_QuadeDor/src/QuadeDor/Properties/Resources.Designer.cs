// Typed access to Properties/Resources.resx, which the part reads but did not hold: the names the
// code uses (strings, the tree images of the browse dialogs, the icons).
namespace QuadeDor.opc_wrapper_run.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("QuadeDor.opc_wrapper_run.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        static string text(string name) { return ResourceManager.GetString(name, Culture); }
        static T get<T>(string name) { return (T)ResourceManager.GetObject(name, Culture); }

        internal static string NoParametersError { get { return text("NoParametersError"); } }
        internal static string ErrorCaption { get { return text("ErrorCaption"); } }
        internal static string LoggerCaption { get { return text("LoggerCaption"); } }
        internal static string CreationRestricted { get { return text("CreationRestricted"); } }
        internal static string WrongProps { get { return text("WrongProps"); } }
        internal static string BadNewAddress { get { return text("BadNewAddress"); } }
        internal static Icon notifyIcon { get { return get<Icon>("notifyIcon"); } }
        internal static Icon ae_icon { get { return get<Icon>("ae_icon"); } }
        internal static Bitmap folder { get { return get<Bitmap>("folder"); } }
        internal static Bitmap folder_browsed { get { return get<Bitmap>("folder_browsed"); } }
        internal static Bitmap folder_failed { get { return get<Bitmap>("folder_failed"); } }
        internal static Bitmap item { get { return get<Bitmap>("item"); } }
        internal static Bitmap ae_area { get { return get<Bitmap>("ae_area"); } }
        internal static Bitmap ae_event { get { return get<Bitmap>("ae_event"); } }
        internal static Bitmap ae_cat { get { return get<Bitmap>("ae_cat"); } }
        internal static Bitmap ae_attr { get { return get<Bitmap>("ae_attr"); } }
        internal static Bitmap ae_cond { get { return get<Bitmap>("ae_cond"); } }
        internal static Bitmap ae_sub_cond { get { return get<Bitmap>("ae_sub_cond"); } }
        internal static Bitmap ae_source { get { return get<Bitmap>("ae_source"); } }
    }
}
