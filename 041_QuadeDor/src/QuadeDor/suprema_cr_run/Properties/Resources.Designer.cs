namespace QuadeDor.suprema_cr_run.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.suprema_cr_run.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The fingerprints are mismatched.
        /// </summary>
        internal static string FingerprintsAreMismatched {
            get {
                return ResourceManager.GetString("FingerprintsAreMismatched", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Format error.
        /// </summary>
        internal static string FormatError {
            get {
                return ResourceManager.GetString("FormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Лог SUPREMA_CR.
        /// </summary>
        internal static string LoggerCaption {
            get {
                return ResourceManager.GetString("LoggerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в параметрах! Запустите модуль из программы Интеллект.
        /// </summary>
        internal static string NoParametersError {
            get {
                return ResourceManager.GetString("NoParametersError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The scanner is not found.
        /// </summary>
        internal static string NotFoundScanner {
            get {
                return ResourceManager.GetString("NotFoundScanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon notifyIcon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Timeout.
        /// </summary>
        internal static string Timeout {
            get {
                return ResourceManager.GetString("Timeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid template or image (-404).
        /// </summary>
        internal static string UFM_ERR_DATA_CORRUPTED {
            get {
                return ResourceManager.GetString("UFM_ERR_DATA_CORRUPTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Parameter(s) is(are) not valid (-112).
        /// </summary>
        internal static string UFM_ERR_INVALID_PARAMETERS {
            get {
                return ResourceManager.GetString("UFM_ERR_INVALID_PARAMETERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UFM license has been expired (-103).
        /// </summary>
        internal static string UFM_ERR_LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("UFM_ERR_LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UFM license is not matched with hardware (-102).
        /// </summary>
        internal static string UFM_ERR_LICENSE_NOT_MATCH {
            get {
                return ResourceManager.GetString("UFM_ERR_LICENSE_NOT_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Verify or identify has been aborted (-402).
        /// </summary>
        internal static string UFM_ERR_MATCH_ABORTED {
            get {
                return ResourceManager.GetString("UFM_ERR_MATCH_ABORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Verify or identify has timed out (-401).
        /// </summary>
        internal static string UFM_ERR_MATCH_TIMEOUT {
            get {
                return ResourceManager.GetString("UFM_ERR_MATCH_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UFM license does not exist (-101).
        /// </summary>
        internal static string UFM_ERR_NO_LICENSE {
            get {
                return ResourceManager.GetString("UFM_ERR_NO_LICENSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Not supported function (-111).
        /// </summary>
        internal static string UFM_ERR_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("UFM_ERR_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fingerprint template type is incorrect (-411).
        /// </summary>
        internal static string UFM_ERR_TEMPLATE_TYPE {
            get {
                return ResourceManager.GetString("UFM_ERR_TEMPLATE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error (-1).
        /// </summary>
        internal static string UFM_ERROR {
            get {
                return ResourceManager.GetString("UFM_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK (0).
        /// </summary>
        internal static string UFM_OK {
            get {
                return ResourceManager.GetString("UFM_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The scanner framework is already initialized (-201).
        /// </summary>
        internal static string UFS_ERR_ALREADY_INITIALIZED {
            get {
                return ResourceManager.GetString("UFS_ERR_ALREADY_INITIALIZED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Capturing has failed due to invalid device or cable fault (-212).
        /// </summary>
        internal static string UFS_ERR_CAPTURE_FAILED {
            get {
                return ResourceManager.GetString("UFS_ERR_CAPTURE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Capturing is in progress (-211).
        /// </summary>
        internal static string UFS_ERR_CAPTURE_RUNNING {
            get {
                return ResourceManager.GetString("UFS_ERR_CAPTURE_RUNNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Capturing has been timed out (-210).
        /// </summary>
        internal static string UFS_ERR_CAPTURE_TIMEOUT {
            get {
                return ResourceManager.GetString("UFS_ERR_CAPTURE_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The device is removed (-203).
        /// </summary>
        internal static string UFS_ERR_DEVICE_NOT_RESPOND {
            get {
                return ResourceManager.GetString("UFS_ERR_DEVICE_NOT_RESPOND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The scanner index is invalid, usually it is caused by the scanner index greater than the number of connected scanners (-203).
        /// </summary>
        internal static string UFS_ERR_DEVICE_NUMBER_EXCEED {
            get {
                return ResourceManager.GetString("UFS_ERR_DEVICE_NUMBER_EXCEED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Extraction has failed due to the low fingerprint image quality or invalid image (-302).
        /// </summary>
        internal static string UFS_ERR_EXTRACTION_FAILED {
            get {
                return ResourceManager.GetString("UFS_ERR_EXTRACTION_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Detected as a fake finger (-221).
        /// </summary>
        internal static string UFS_ERR_FAKE_FINGER {
            get {
                return ResourceManager.GetString("UFS_ERR_FAKE_FINGER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid template format error (-401).
        /// </summary>
        internal static string UFS_ERR_INVALID_ENCRYPTION {
            get {
                return ResourceManager.GetString("UFS_ERR_INVALID_ENCRYPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Parameter(s) is(are) not valid (-112).
        /// </summary>
        internal static string UFS_ERR_INVALID_PARAMETERS {
            get {
                return ResourceManager.GetString("UFS_ERR_INVALID_PARAMETERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UFScanner license has been expired (-103).
        /// </summary>
        internal static string UFS_ERR_LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("UFS_ERR_LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UFScanner license is not matched with hardware (-102).
        /// </summary>
        internal static string UFS_ERR_LICENSE_NOT_MATCH {
            get {
                return ResourceManager.GetString("UFS_ERR_LICENSE_NOT_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Load scanner library has failed or scanner library does not exist (-204).
        /// </summary>
        internal static string UFS_ERR_LOAD_SCANNER_LIBRARY {
            get {
                return ResourceManager.GetString("UFS_ERR_LOAD_SCANNER_LIBRARY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UFScanner license does not exist (-101).
        /// </summary>
        internal static string UFS_ERR_NO_LICENSE {
            get {
                return ResourceManager.GetString("UFS_ERR_NO_LICENSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The image is not good for fingerprint data extraction (-301).
        /// </summary>
        internal static string UFS_ERR_NOT_GOOD_IMAGE {
            get {
                return ResourceManager.GetString("UFS_ERR_NOT_GOOD_IMAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The scanner framework has not been initialized yet (-202).
        /// </summary>
        internal static string UFS_ERR_NOT_INITIALIZED {
            get {
                return ResourceManager.GetString("UFS_ERR_NOT_INITIALIZED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Not supported function (-111).
        /// </summary>
        internal static string UFS_ERR_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("UFS_ERR_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unsupported template data format error (-402).
        /// </summary>
        internal static string UFS_ERR_UNKNOWN_TEMPLATE_FORMAT {
            get {
                return ResourceManager.GetString("UFS_ERR_UNKNOWN_TEMPLATE_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на USB communication has timed out (-210).
        /// </summary>
        internal static string UFS_ERR_USB_TIMEOUT {
            get {
                return ResourceManager.GetString("UFS_ERR_USB_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error (-1).
        /// </summary>
        internal static string UFS_ERROR {
            get {
                return ResourceManager.GetString("UFS_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK (0).
        /// </summary>
        internal static string UFS_OK {
            get {
                return ResourceManager.GetString("UFS_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown error ({0}).
        /// </summary>
        internal static string UnknownErrorN {
            get {
                return ResourceManager.GetString("UnknownErrorN", resourceCulture);
            }
        }
    }
}
