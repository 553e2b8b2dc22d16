// Strongly typed resources of detectomat_run (the Designer file was absent); values in Resources.resx.
namespace QuadeDor.detectomat_run.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuadeDor.detectomat_run.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to No parameters.
        /// </summary>
        internal static string NoParametersError {
            get { return ResourceManager.GetString("NoParametersError", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorCaption {
            get { return ResourceManager.GetString("ErrorCaption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Logger.
        /// </summary>
        internal static string LoggerCaption {
            get { return ResourceManager.GetString("LoggerCaption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon notifyIcon {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("notifyIcon", resourceCulture))); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Command executed successfully.
        /// </summary>
        internal static string CommandSuccess {
            get { return ResourceManager.GetString("CommandSuccess", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Virtual reset done.
        /// </summary>
        internal static string VirtualReset {
            get { return ResourceManager.GetString("VirtualReset", resourceCulture); }
        }
    }
}
