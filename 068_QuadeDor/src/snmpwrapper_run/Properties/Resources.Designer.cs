namespace QuadeDor.snmpwrapper_run.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.snmpwrapper_run.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на (Authentication ok) -&gt; (Decryption [{1}]).
        /// </summary>
        internal static string AUTHENTICATION_DECRYPTED_FORMAT {
            get {
                return ResourceManager.GetString("AUTHENTICATION_DECRYPTED_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Authentication [{2}].
        /// </summary>
        internal static string AUTHENTIFICATION_FAILED {
            get {
                return ResourceManager.GetString("AUTHENTIFICATION_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на [{0}] Канал создан по &apos;{2}&apos;.
        /// </summary>
        internal static string CHANNEL_CREATED_FORMAT {
            get {
                return ResourceManager.GetString("CHANNEL_CREATED_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Decryption [{2}].
        /// </summary>
        internal static string DECRYPTION_FAILED {
            get {
                return ResourceManager.GetString("DECRYPTION_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string ERROR_CAPTION {
            get {
                return ResourceManager.GetString("ERROR_CAPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при создании &apos;{0}&apos;.
        /// </summary>
        internal static string ERROR_CMD {
            get {
                return ResourceManager.GetString("ERROR_CMD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OID невалиден.
        /// </summary>
        internal static string ERROR_OID_NOT_VALID {
            get {
                return ResourceManager.GetString("ERROR_OID_NOT_VALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск модуля завершен.
        /// </summary>
        internal static string INIT_COMPLETED {
            get {
                return ResourceManager.GetString("INIT_COMPLETED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск модуля не выполнен.
        /// </summary>
        internal static string INIT_FAILED {
            get {
                return ResourceManager.GetString("INIT_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Логгер.
        /// </summary>
        internal static string LOGGER_CAPTION {
            get {
                return ResourceManager.GetString("LOGGER_CAPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MIB-Дерево.
        /// </summary>
        internal static string MIBTree {
            get {
                return ResourceManager.GetString("MIBTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет параметров для создания.
        /// </summary>
        internal static string NO_PARAMETERS_ERROR {
            get {
                return ResourceManager.GetString("NO_PARAMETERS_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon, похожий на (Значок).
        /// </summary>
        internal static System.Drawing.Icon notifyIcon_Icon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на [{0}] OID &apos;{1}&apos; не определен.
        /// </summary>
        internal static string OID_NOT_PRESENT_FORMAT {
            get {
                return ResourceManager.GetString("OID_NOT_PRESENT_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на [{0}] Переменные &apos;{1}&apos; не определены.
        /// </summary>
        internal static string VARIABLES_NOT_PRESENT_FORMAT {
            get {
                return ResourceManager.GetString("VARIABLES_NOT_PRESENT_FORMAT", resourceCulture);
            }
        }
    }
}
