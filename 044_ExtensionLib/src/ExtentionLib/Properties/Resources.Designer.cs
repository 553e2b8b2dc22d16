namespace ExtentionLib.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ExtentionLib.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cr_failed {
            get {
                object obj = ResourceManager.GetObject("cr_failed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cr_unknown {
            get {
                object obj = ResourceManager.GetObject("cr_unknown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cr_waiting {
            get {
                object obj = ResourceManager.GetObject("cr_waiting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ???.
        /// </summary>
        internal static string ExtVisibleName {
            get {
                return ResourceManager.GetString("ExtVisibleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отпечаток добавлен.
        /// </summary>
        internal static string FingerAddSuccess {
            get {
                return ResourceManager.GetString("FingerAddSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Такой отпечаток уже есть.
        /// </summary>
        internal static string FingerAlreadyExistsFmt {
            get {
                return ResourceManager.GetString("FingerAlreadyExistsFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка чтения отпечатка {0}.
        /// </summary>
        internal static string FingerCaptureErrorFmt {
            get {
                return ResourceManager.GetString("FingerCaptureErrorFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отпечаток {0}: {1}.
        /// </summary>
        internal static string FingerInfoFmt {
            get {
                return ResourceManager.GetString("FingerInfoFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка отпечатка.
        /// </summary>
        internal static string FingersDataErrorFmt {
            get {
                return ResourceManager.GetString("FingersDataErrorFmt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fp_absent {
            get {
                object obj = ResourceManager.GetObject("fp_absent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fp_add {
            get {
                object obj = ResourceManager.GetObject("fp_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fp_exists {
            get {
                object obj = ResourceManager.GetObject("fp_exists", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fp_reenroll {
            get {
                object obj = ResourceManager.GetObject("fp_reenroll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fp_remove {
            get {
                object obj = ResourceManager.GetObject("fp_remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Значок).
        /// </summary>
        internal static System.Drawing.Icon main_icon {
            get {
                object obj = ResourceManager.GetObject("main_icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сканер: {0}, серийный номер {1}.
        /// </summary>
        internal static string ScannerInfoFmt {
            get {
                return ResourceManager.GetString("ScannerInfoFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка сканера.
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
        ///   Ищет локализованную строку, похожую на Оборудование.
        /// </summary>
        internal static string UICaption {
            get {
                return ResourceManager.GetString("UICaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Считыватель отпечатков.
        /// </summary>
        internal static string UIFPReader {
            get {
                return ResourceManager.GetString("UIFPReader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получение данных.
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
        ///   Ищет локализованную строку, похожую на Сохранить в базу.
        /// </summary>
        internal static string UISave {
            get {
                return ResourceManager.GetString("UISave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нажмите на палец, чтобы увидеть подробности.
        /// </summary>
        internal static string UIStep1 {
            get {
                return ResourceManager.GetString("UIStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсоедините и подключите палец дважды как минимум.
        ///Для сканирования пальца с разных сторон перевертывайте его.
        ///Для того чтобы удалить текущий отпечаток и создать его заново, нажмите &amp;quot;Удалить&amp;quot;, затем &amp;quot;Записать&amp;quot;.
        ///Если отпечатки уже есть в базе, можно их удалить, нажав на крестик рядом с ними..
        /// </summary>
        internal static string UIStep2 {
            get {
                return ResourceManager.GetString("UIStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нажмите &amp;quot;Сохранить в базу&amp;quot; или на крестик, чтобы удалить отпечаток из базы..
        /// </summary>
        internal static string UIStep3 {
            get {
                return ResourceManager.GetString("UIStep3", resourceCulture);
            }
        }
    }
}
