// The driver's resources that AMConverter reads (no part holds them): Resources.resx beside this file.
namespace QuadeDor.zalrifen_run.Properties {
    using System;

    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuadeDor.zalrifen_run.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>The photo of person {0} can't be read</summary>
        internal static string BadUserImageFmt {
            get { return ResourceManager.GetString("BadUserImageFmt", resourceCulture); }
        }
    }
}
