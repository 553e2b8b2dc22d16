namespace QuadeDor.modbuswrapper_run.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.modbuswrapper_run.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Временная метка устарела..
        /// </summary>
        internal static string APARAMS_TIMESTAMP {
            get {
                return ResourceManager.GetString("APARAMS_TIMESTAMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный тип значения..
        /// </summary>
        internal static string APARAMS_TYPE {
            get {
                return ResourceManager.GetString("APARAMS_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка преобразования значения..
        /// </summary>
        internal static string APARAMS_VALUE {
            get {
                return ResourceManager.GetString("APARAMS_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получен некорректный ответ на запрос..
        /// </summary>
        internal static string BAD_RESPONSE {
            get {
                return ResourceManager.GetString("BAD_RESPONSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Канал закрыт: {0}.
        /// </summary>
        internal static string CHANNEL_CLOSED_FMT {
            get {
                return ResourceManager.GetString("CHANNEL_CLOSED_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка: {0}.
        /// </summary>
        internal static string CHANNEL_ERROR_FMT {
            get {
                return ResourceManager.GetString("CHANNEL_ERROR_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыт канал: {0}.
        /// </summary>
        internal static string CHANNEL_OPENED_FMT {
            get {
                return ResourceManager.GetString("CHANNEL_OPENED_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Записано значение регистра coil {0}, адрес {1}, значение: {2}.
        /// </summary>
        internal static string COIL_CHANGED_ECHO_FMT {
            get {
                return ResourceManager.GetString("COIL_CHANGED_ECHO_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получен код ошибки: {0}..
        /// </summary>
        internal static string COMMAND_ERROR {
            get {
                return ResourceManager.GetString("COMMAND_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка загрузки конфигурации: {0}.
        /// </summary>
        internal static string CONFIG_ERROR {
            get {
                return ResourceManager.GetString("CONFIG_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация успешно загружена.
        /// </summary>
        internal static string CONFIG_LOADED {
            get {
                return ResourceManager.GetString("CONFIG_LOADED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет ответа от устройства..
        /// </summary>
        internal static string DEVICE_NOT_RESPONDING {
            get {
                return ResourceManager.GetString("DEVICE_NOT_RESPONDING", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на код {0}: {1}.
        /// </summary>
        internal static string ERROR_CODE_FORMAT {
            get {
                return ResourceManager.GetString("ERROR_CODE_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Записано значение регистра holding {0}, адрес {1}, значение: {2}.
        /// </summary>
        internal static string HOLDING_CHANGED_ECHO_FMT {
            get {
                return ResourceManager.GetString("HOLDING_CHANGED_ECHO_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный идентификатор устройства в ответе..
        /// </summary>
        internal static string INCORRECT_DEVICE_ID {
            get {
                return ResourceManager.GetString("INCORRECT_DEVICE_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Процесс успешно запущен. Ожидание ответа от устройства....
        /// </summary>
        internal static string INIT_COMPLETED {
            get {
                return ResourceManager.GetString("INIT_COMPLETED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно установить соединение..
        /// </summary>
        internal static string INIT_FAILED {
            get {
                return ResourceManager.GetString("INIT_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный формат данных в поле {0}..
        /// </summary>
        internal static string INVALID_CONNECTION_SETTINGS {
            get {
                return ResourceManager.GetString("INVALID_CONNECTION_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь потеряна..
        /// </summary>
        internal static string LINK_LOST {
            get {
                return ResourceManager.GetString("LINK_LOST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Logger.
        /// </summary>
        internal static string LOGGER_CAPTION {
            get {
                return ResourceManager.GetString("LOGGER_CAPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ошибка {0}: {1}.
        /// </summary>
        internal static string MDL_DEBUG_ERROR_FMT {
            get {
                return ResourceManager.GetString("MDL_DEBUG_ERROR_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Читать coil {0}, колчество регистров: {1}.
        /// </summary>
        internal static string MDL_DEBUG_S1_FMT {
            get {
                return ResourceManager.GetString("MDL_DEBUG_S1_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Читать discrete {0}, колчество регистров: {1}.
        /// </summary>
        internal static string MDL_DEBUG_S2_FMT {
            get {
                return ResourceManager.GetString("MDL_DEBUG_S2_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Читать holding {0}, колчество регистров: {1}.
        /// </summary>
        internal static string MDL_DEBUG_S3_FMT {
            get {
                return ResourceManager.GetString("MDL_DEBUG_S3_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Читать input {0}, колчество регистров: {1}.
        /// </summary>
        internal static string MDL_DEBUG_S4_FMT {
            get {
                return ResourceManager.GetString("MDL_DEBUG_S4_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Записать {0} по адресу {1}, значение {2}.
        /// </summary>
        internal static string MDL_DEBUG_S5_FMT {
            get {
                return ResourceManager.GetString("MDL_DEBUG_S5_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получены данные: {0} по адресу {1}, тип данных {2}, данные: {3}.
        /// </summary>
        internal static string MDL_DEBUG_S6_FMT {
            get {
                return ResourceManager.GetString("MDL_DEBUG_S6_FMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановлено.
        /// </summary>
        internal static string MDL_DEBUG_STOPPED {
            get {
                return ResourceManager.GetString("MDL_DEBUG_STOPPED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неизвестная ошибка..
        /// </summary>
        internal static string MDL_DEBUG_UNKNOWN {
            get {
                return ResourceManager.GetString("MDL_DEBUG_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь не установлена..
        /// </summary>
        internal static string NO_CONNECTION {
            get {
                return ResourceManager.GetString("NO_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не заданы необходимые параметры..
        /// </summary>
        internal static string NO_PARAMETERS_ERROR {
            get {
                return ResourceManager.GetString("NO_PARAMETERS_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon, аналогичный (Значок).
        /// </summary>
        internal static System.Drawing.Icon notifyIcon_Icon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес: {0}, [{1}].
        /// </summary>
        internal static string REGISTER_ADDRESS_FORMAT {
            get {
                return ResourceManager.GetString("REGISTER_ADDRESS_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задержка: {0} мс [{1}].
        /// </summary>
        internal static string REGISTER_DELAY {
            get {
                return ResourceManager.GetString("REGISTER_DELAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение: {0}, [{1}].
        /// </summary>
        internal static string REGISTER_VALUE_FORMAT {
            get {
                return ResourceManager.GetString("REGISTER_VALUE_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка: {0}.
        /// </summary>
        internal static string VALUE_ERROR_FORMAT {
            get {
                return ResourceManager.GetString("VALUE_ERROR_FORMAT", resourceCulture);
            }
        }
    }
}
