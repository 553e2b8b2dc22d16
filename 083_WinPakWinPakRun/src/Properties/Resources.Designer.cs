// Strongly typed resources of the WinPak driver; written for the names its code reads (the
// original Designer file is not in the repository). Values are in Properties/Resources.resx.
namespace WinPak.WinPakRun.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("WinPak.WinPakRun.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorCaption {
            get { return ResourceManager.GetString("ErrorCaption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to WinPak driver log.
        /// </summary>
        internal static string LoggerCaption {
            get { return ResourceManager.GetString("LoggerCaption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The id of the WINPAK object must be given as the first argument.
        /// </summary>
        internal static string NoParametersError {
            get { return ResourceManager.GetString("NoParametersError", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon notifyIcon {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("notifyIcon", resourceCulture); }
        }
    }
}
