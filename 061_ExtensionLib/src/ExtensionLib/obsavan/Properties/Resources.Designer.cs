namespace ExtensionLib.obsavan.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ExtensionLib.obsavan.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ACCESS_ANY {
            get {
                return ResourceManager.GetString("ACCESS_ANY", resourceCulture);
            }
        }

        internal static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }

        internal static string CREATE {
            get {
                return ResourceManager.GetString("CREATE", resourceCulture);
            }
        }

        internal static string E_MAIL {
            get {
                return ResourceManager.GetString("E_MAIL", resourceCulture);
            }
        }

        internal static string END_TIME {
            get {
                return ResourceManager.GetString("END_TIME", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ext_img_qr {
            get {
                object obj = ResourceManager.GetObject("ext_img_qr", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string FORM_NAME {
            get {
                return ResourceManager.GetString("FORM_NAME", resourceCulture);
            }
        }

        internal static string GUI_QR_CAPTURE_START {
            get {
                return ResourceManager.GetString("GUI_QR_CAPTURE_START", resourceCulture);
            }
        }

        internal static string NO_DEVICES {
            get {
                return ResourceManager.GetString("NO_DEVICES", resourceCulture);
            }
        }

        internal static string NO_SELECTED_DEVICES {
            get {
                return ResourceManager.GetString("NO_SELECTED_DEVICES", resourceCulture);
            }
        }

        internal static string NO_TIME_LIMIT {
            get {
                return ResourceManager.GetString("NO_TIME_LIMIT", resourceCulture);
            }
        }

        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        internal static string PASSED_THROUGH {
            get {
                return ResourceManager.GetString("PASSED_THROUGH", resourceCulture);
            }
        }

        internal static string PASSES {
            get {
                return ResourceManager.GetString("PASSES", resourceCulture);
            }
        }

        internal static System.Drawing.Icon qr_icon {
            get {
                object obj = ResourceManager.GetObject("qr_icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap qr_image {
            get {
                object obj = ResourceManager.GetObject("qr_image", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string QR_NOT_SAVED {
            get {
                return ResourceManager.GetString("QR_NOT_SAVED", resourceCulture);
            }
        }

        internal static string QUANTITY_LIMIT {
            get {
                return ResourceManager.GetString("QUANTITY_LIMIT", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap remove_picture {
            get {
                object obj = ResourceManager.GetObject("remove_picture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SEARCH {
            get {
                return ResourceManager.GetString("SEARCH", resourceCulture);
            }
        }

        internal static string SEND {
            get {
                return ResourceManager.GetString("SEND", resourceCulture);
            }
        }

        internal static string START_TIME {
            get {
                return ResourceManager.GetString("START_TIME", resourceCulture);
            }
        }

        internal static string TIME_LIMIT {
            get {
                return ResourceManager.GetString("TIME_LIMIT", resourceCulture);
            }
        }
    }
}
