namespace ExtensionLib.Properties {
    /// <summary>
    ///   Класс ресурса с типизированными ссылками на строки для поиска и тд.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // при помощи такого средства, как ResGen или Visual Studio.
    // Дополнительную информацию можно получить, отредактировав файл ResX и запустив ResGen еще раз
    // с ключом /str или заново создав проект Visual Studio.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ExtensionLib.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        
        internal static System.Drawing.Bitmap cr_failed {
            get {
                object obj = ResourceManager.GetObject("cr_failed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cr_unknown {
            get {
                object obj = ResourceManager.GetObject("cr_unknown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cr_waiting {
            get {
                object obj = ResourceManager.GetObject("cr_waiting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ZK SDK.
        /// </summary>
        internal static string ExtVisibleName {
            get {
                return ResourceManager.GetString("ExtVisibleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зарегистрирован
        /// .
        /// </summary>
        internal static string FingerAddSuccess {
            get {
                return ResourceManager.GetString("FingerAddSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обнаружен.
        ///{0}.
        /// </summary>
        internal static string FingerAlreadyExistsFmt {
            get {
                return ResourceManager.GetString("FingerAlreadyExistsFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка получения.
        ///{0}.
        /// </summary>
        internal static string FingerCaptureErrorFmt {
            get {
                return ResourceManager.GetString("FingerCaptureErrorFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Улучшенный.
        ///{0}.
        /// </summary>
        internal static string FingerInfoFmt {
            get {
                return ResourceManager.GetString("FingerInfoFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка чтения отпечатков предыдущего считывателя.
        ///Оставьте только считыватель.
        ///{0}.
        /// </summary>
        internal static string FingersDataErrorFmt {
            get {
                return ResourceManager.GetString("FingersDataErrorFmt", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap fp_absent {
            get {
                object obj = ResourceManager.GetObject("fp_absent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap fp_add {
            get {
                object obj = ResourceManager.GetObject("fp_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap fp_exists {
            get {
                object obj = ResourceManager.GetObject("fp_exists", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap fp_reenroll {
            get {
                object obj = ResourceManager.GetObject("fp_reenroll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap fp_remove {
            get {
                object obj = ResourceManager.GetObject("fp_remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon main_icon {
            get {
                object obj = ResourceManager.GetObject("main_icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Успешно инициализирован.
        ///{0}.
        /// </summary>
        internal static string ScannerInfoFmt {
            get {
                return ResourceManager.GetString("ScannerInfoFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка инициализации.
        ///{0}.
        /// </summary>
        internal static string ScannerInitErrorFmt {
            get {
                return ResourceManager.GetString("ScannerInitErrorFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        internal static string UICancel {
            get {
                return ResourceManager.GetString("UICancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись отпечатков для считывателя ZK.
        /// </summary>
        internal static string UICaption {
            get {
                return ResourceManager.GetString("UICaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство записи отпечатков.
        /// </summary>
        internal static string UIFPReader {
            get {
                return ResourceManager.GetString("UIFPReader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Захват.
        /// </summary>
        internal static string UIGroupCapture {
            get {
                return ResourceManager.GetString("UIGroupCapture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отпечатки.
        /// </summary>
        internal static string UIGroupFingers {
            get {
                return ResourceManager.GetString("UIGroupFingers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить.
        /// </summary>
        internal static string UISave {
            get {
                return ResourceManager.GetString("UISave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Коснитесь считывателя.
        /// </summary>
        internal static string UIStep1 {
            get {
                return ResourceManager.GetString("UIStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Снимите палец.
        /// </summary>
        internal static string UIStep2 {
            get {
                return ResourceManager.GetString("UIStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Повторите захват.
        /// </summary>
        internal static string UIStep3 {
            get {
                return ResourceManager.GetString("UIStep3", resourceCulture);
            }
        }
    }
}
