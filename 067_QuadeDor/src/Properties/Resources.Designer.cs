// Strongly typed resources of Bellarel_run (the Designer file was absent); values in Resources.resx.
namespace QuadeDor.Bellarel_run.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuadeDor.Bellarel_run.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon notifyIcon_Icon {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("notifyIcon_Icon", resourceCulture))); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reading of the device tree finished.
        /// </summary>
        internal static string EndTree {
            get { return ResourceManager.GetString("EndTree", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error
        /// </summary>
        internal static string ErrorCaption {
            get { return ResourceManager.GetString("ErrorCaption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reading of the device tree failed: no connection to the network manager.
        /// </summary>
        internal static string ErrorTree {
            get { return ResourceManager.GetString("ErrorTree", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bellarel network manager
        /// </summary>
        internal static string LoggerCaption {
            get { return ResourceManager.GetString("LoggerCaption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start parameter missing: give the server object id.
        /// </summary>
        internal static string NoParametersError {
            get { return ResourceManager.GetString("NoParametersError", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reading of the device tree started.
        /// </summary>
        internal static string StartTree {
            get { return ResourceManager.GetString("StartTree", resourceCulture); }
        }
    }
}
