namespace QuadeDor.event_manager_run.Properties
{
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такой программы, как ResGen или Visual Studio.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.event_manager_run.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строка, похожую на Да.
        /// </summary>
        internal static string BoolDecNo {
            get {
                return ResourceManager.GetString("BoolDecNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Нет.
        /// </summary>
        internal static string BoolDecYes {
            get {
                return ResourceManager.GetString("BoolDecYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строка, похожую на Ошибка.
        /// </summary>
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный Icon, похожий на event_approve.
        /// </summary>
        internal static System.Drawing.Icon event_approve {
            get {
                object obj = ResourceManager.GetObject("event_approve", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный Icon, похожий на event_attention.
        /// </summary>
        internal static System.Drawing.Icon event_attention {
            get {
                object obj = ResourceManager.GetObject("event_attention", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный Icon, похожий на event_expired.
        /// </summary>
        internal static System.Drawing.Icon event_expired {
            get {
                object obj = ResourceManager.GetObject("event_expired", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный Icon, похожий на event_expired_action.
        /// </summary>
        internal static System.Drawing.Icon event_expired_action {
            get {
                object obj = ResourceManager.GetObject("event_expired_action", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный Icon, похожий на event_external_approve.
        /// </summary>
        internal static System.Drawing.Icon event_external_approve {
            get {
                object obj = ResourceManager.GetObject("event_external_approve", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный Icon, похожий на event_info.
        /// </summary>
        internal static System.Drawing.Icon event_info {
            get {
                object obj = ResourceManager.GetObject("event_info", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Дополнительные параметры.
        /// </summary>
        internal static string ExFieldsDefCategory {
            get {
                return ResourceManager.GetString("ExFieldsDefCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Объект.
        /// </summary>
        internal static string FieldsDefCategory {
            get {
                return ResourceManager.GetString("FieldsDefCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Отменить.
        /// </summary>
        internal static string GUICommonCancel {
            get {
                return ResourceManager.GetString("GUICommonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на OK.
        /// </summary>
        internal static string GUICommonOK {
            get {
                return ResourceManager.GetString("GUICommonOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Monitoring.
        /// </summary>
        internal static string GUIFormCaption {
            get {
                return ResourceManager.GetString("GUIFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Тип.
        /// </summary>
        internal static string GUIFormColumnHeader1 {
            get {
                return ResourceManager.GetString("GUIFormColumnHeader1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Объект.
        /// </summary>
        internal static string GUIFormColumnHeader2 {
            get {
                return ResourceManager.GetString("GUIFormColumnHeader2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Событие.
        /// </summary>
        internal static string GUIFormColumnHeader3 {
            get {
                return ResourceManager.GetString("GUIFormColumnHeader3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Оператор.
        /// </summary>
        internal static string GUIFormColumnHeader4 {
            get {
                return ResourceManager.GetString("GUIFormColumnHeader4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Время.
        /// </summary>
        internal static string GUIFormColumnHeader5 {
            get {
                return ResourceManager.GetString("GUIFormColumnHeader5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Удалить список.
        /// </summary>
        internal static string GUIMenuRemoveList {
            get {
                return ResourceManager.GetString("GUIMenuRemoveList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Запрошен комментарий №.
        /// </summary>
        internal static string GUIOpCommentWarning {
            get {
                return ResourceManager.GetString("GUIOpCommentWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Комментарий.
        /// </summary>
        internal static string GUIOpFormCaption {
            get {
                return ResourceManager.GetString("GUIOpFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Менеджер Событий.
        /// </summary>
        internal static string LoggerCaption {
            get {
                return ResourceManager.GetString("LoggerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованная строка, похожую на Отсутствуют обязательные параметры запуска.
        /// </summary>
        internal static string NoParametersError {
            get {
                return ResourceManager.GetString("NoParametersError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный Icon, похожий на notifyIcon.
        /// </summary>
        internal static System.Drawing.Icon notifyIcon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
