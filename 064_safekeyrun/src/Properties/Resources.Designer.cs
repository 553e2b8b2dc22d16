// The strings the driver reads from safekey.run.Properties.Resources (no part holds this class
// or its .resx): a strongly typed reader of Resources.resx.
namespace safekey.run.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("safekey.run.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to Wrong cabinet address: {0}.</summary>
        internal static string CabinetErrorFormat { get { return ResourceManager.GetString("CabinetErrorFormat", Culture); } }

        /// <summary>Looks up a localized string similar to Wrong cabinet password.</summary>
        internal static string PasswordError { get { return ResourceManager.GetString("PasswordError", Culture); } }

        /// <summary>Looks up a localized string similar to Unexpected error, the cabinet is no longer polled.</summary>
        internal static string UnexpectedError { get { return ResourceManager.GetString("UnexpectedError", Culture); } }

        /// <summary>Looks up a localized string similar to Key.</summary>
        internal static string KeyMapAnalogParamKey { get { return ResourceManager.GetString("KeyMapAnalogParamKey", Culture); } }
    }
}
