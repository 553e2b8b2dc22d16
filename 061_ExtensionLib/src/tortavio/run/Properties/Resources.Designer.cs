namespace tortavio.run.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("tortavio.run.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AddDeviceString {
            get {
                return ResourceManager.GetString("AddDeviceString", resourceCulture);
            }
        }

        internal static string DiscoveryParam0Format {
            get {
                return ResourceManager.GetString("DiscoveryParam0Format", resourceCulture);
            }
        }

        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }

        internal static string GetTime {
            get {
                return ResourceManager.GetString("GetTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный номер QR!.
        /// </summary>
        internal static string IncorrectQrNumber {
            get {
                return ResourceManager.GetString("IncorrectQrNumber", resourceCulture);
            }
        }

        internal static string LoggerCaption {
            get {
                return ResourceManager.GetString("LoggerCaption", resourceCulture);
            }
        }

        internal static string NoParametersError {
            get {
                return ResourceManager.GetString("NoParametersError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon, похожий на значок (Значок).
        /// </summary>
        internal static System.Drawing.Icon notifyIcon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string RequestError {
            get {
                return ResourceManager.GetString("RequestError", resourceCulture);
            }
        }

        internal static string SearchError {
            get {
                return ResourceManager.GetString("SearchError", resourceCulture);
            }
        }

        internal static string SearchFailed {
            get {
                return ResourceManager.GetString("SearchFailed", resourceCulture);
            }
        }

        internal static string TargetSearchFailed {
            get {
                return ResourceManager.GetString("TargetSearchFailed", resourceCulture);
            }
        }

        internal static string TargetSearchSuccess {
            get {
                return ResourceManager.GetString("TargetSearchSuccess", resourceCulture);
            }
        }

        internal static string TimeSet {
            get {
                return ResourceManager.GetString("TimeSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные превышают 1000 символов.
        /// </summary>
        internal static string TooLong {
            get {
                return ResourceManager.GetString("TooLong", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное время задержки!.
        /// </summary>
        internal static string WrongDelayTime {
            get {
                return ResourceManager.GetString("WrongDelayTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный MAC!.
        /// </summary>
        internal static string WrongMAC {
            get {
                return ResourceManager.GetString("WrongMAC", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный MAC(4 символа)!.
        /// </summary>
        internal static string WrongMAC4 {
            get {
                return ResourceManager.GetString("WrongMAC4", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное количество MAC!.
        /// </summary>
        internal static string WrongMACsNumber {
            get {
                return ResourceManager.GetString("WrongMACsNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректные проходы!.
        /// </summary>
        internal static string WrongPasses {
            get {
                return ResourceManager.GetString("WrongPasses", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный номер проекта!.
        /// </summary>
        internal static string WrongProjectNo {
            get {
                return ResourceManager.GetString("WrongProjectNo", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный номер комнаты!.
        /// </summary>
        internal static string WrongRoom {
            get {
                return ResourceManager.GetString("WrongRoom", resourceCulture);
            }
        }
    }
}
