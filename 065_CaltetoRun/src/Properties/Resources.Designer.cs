namespace Calteto.Properties {
    /// <summary>
    /// The driver's strings: its core port, captions, and the event name of each audit-trail
    /// operation (a string named after the operation; looked up through ResourceManager).
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Calteto.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Icon notifyIcon {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("notifyIcon", resourceCulture))); }
        }

        internal static string Port {
            get { return ResourceManager.GetString("Port", resourceCulture); }
        }

        internal static string LoggerCaption {
            get { return ResourceManager.GetString("LoggerCaption", resourceCulture); }
        }

        internal static string NoParametersError {
            get { return ResourceManager.GetString("NoParametersError", resourceCulture); }
        }

        internal static string ErrorCaption {
            get { return ResourceManager.GetString("ErrorCaption", resourceCulture); }
        }

        internal static string FromHostEvent {
            get { return ResourceManager.GetString("FromHostEvent", resourceCulture); }
        }

        internal static string DBOperator {
            get { return ResourceManager.GetString("DBOperator", resourceCulture); }
        }

        internal static string DoorOpenedKey {
            get { return ResourceManager.GetString("DoorOpenedKey", resourceCulture); }
        }

        internal static string DoorClosedKey {
            get { return ResourceManager.GetString("DoorClosedKey", resourceCulture); }
        }
    }
}
