namespace JalmeMex.run.Properties {
    /// <summary>
    /// The driver's strings: its core port, captions, and the system messages of its objects
    /// (LockCheck takes the state the door is already in).
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("JalmeMex.run.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string NoController {
            get { return ResourceManager.GetString("NoController", resourceCulture); }
        }

        internal static string LockCheck {
            get { return ResourceManager.GetString("LockCheck", resourceCulture); }
        }

        internal static string ConfirmAlarm {
            get { return ResourceManager.GetString("ConfirmAlarm", resourceCulture); }
        }
    }
}
