using System.Reflection;
using System.Resources;
using System.Diagnostics.CodeAnalysis;

namespace Ralnotix.run.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralnotix.run.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon AppIcon {
            get {
                object obj = ResourceManager.GetObject("AppIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string CaptionError {
            get {
                return ResourceManager.GetString("CaptionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство не отвечает..
        /// </summary>
        internal static string ErrorDeviceNotResponding {
            get {
                return ResourceManager.GetString("ErrorDeviceNotResponding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указан неверный IP-адрес контроллера «{0}»..
        /// </summary>
        internal static string ErrorInvalidIPAddressFmt {
            get {
                return ResourceManager.GetString("ErrorInvalidIPAddressFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указан неверный IP-порт контроллера «{0}»..
        /// </summary>
        internal static string ErrorInvalidIPPortFmt {
            get {
                return ResourceManager.GetString("ErrorInvalidIPPortFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не установлено соединение с контроллером.
        /// </summary>
        internal static string ErrorNoConnection {
            get {
                return ResourceManager.GetString("ErrorNoConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неуказан параметр запуска..
        /// </summary>
        internal static string ErrorNoStartupParameter {
            get {
                return ResourceManager.GetString("ErrorNoStartupParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ресурс соединения недоступен…
        /// </summary>
        internal static string ErrorResourceIsNotAvailable {
            get {
                return ResourceManager.GetString("ErrorResourceIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таймаут ожидания данных от контроллера.
        /// </summary>
        internal static string ErrorTimeout {
            get {
                return ResourceManager.GetString("ErrorTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство «{0}» отключено в разделе «Карта устройства» Информационного модуля, невозможно сменить состояние выхода..
        /// </summary>
        internal static string ErrorUnableToReadStatusFmt {
            get {
                return ResourceManager.GetString("ErrorUnableToReadStatusFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получен статус: «{0}», обновлено состояние: «{1}».
        /// </summary>
        internal static string MsgStatusReceived {
            get {
                return ResourceManager.GetString("MsgStatusReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ARM.
        /// </summary>
        internal static string REACT_ARM {
            get {
                return ResourceManager.GetString("REACT_ARM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ARMP.
        /// </summary>
        internal static string REACT_ARMP {
            get {
                return ResourceManager.GetString("REACT_ARMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DISARM.
        /// </summary>
        internal static string REACT_DISARM {
            get {
                return ResourceManager.GetString("REACT_DISARM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DISARMP.
        /// </summary>
        internal static string REACT_DISARMP {
            get {
                return ResourceManager.GetString("REACT_DISARMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GARM1.
        /// </summary>
        internal static string REACT_GARM1 {
            get {
                return ResourceManager.GetString("REACT_GARM1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GARM2.
        /// </summary>
        internal static string REACT_GARM2 {
            get {
                return ResourceManager.GetString("REACT_GARM2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GARM3.
        /// </summary>
        internal static string REACT_GARM3 {
            get {
                return ResourceManager.GetString("REACT_GARM3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GARM4.
        /// </summary>
        internal static string REACT_GARM4 {
            get {
                return ResourceManager.GetString("REACT_GARM4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на READ_CONFIG.
        /// </summary>
        internal static string REACT_READ_CONFIG {
            get {
                return ResourceManager.GetString("REACT_READ_CONFIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RESET.
        /// </summary>
        internal static string REACT_RESET {
            get {
                return ResourceManager.GetString("REACT_RESET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STAY.
        /// </summary>
        internal static string REACT_STAY {
            get {
                return ResourceManager.GetString("REACT_STAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на STAYP.
        /// </summary>
        internal static string REACT_STAYP {
            get {
                return ResourceManager.GetString("REACT_STAYP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ZBYPAS.
        /// </summary>
        internal static string REACT_ZBYPAS {
            get {
                return ResourceManager.GetString("REACT_ZBYPAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подтверждение получения команды («ACK») с функцией, определяемой данным кодом..
        /// </summary>
        internal static string ResultCode_ACK {
            get {
                return ResourceManager.GetString("ResultCode_ACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отрицательное подтверждение («BCK»). Последующие значащие символы (не обязательно) определяют конкретную ошибку..
        /// </summary>
        internal static string ResultCode_BCK {
            get {
                return ResourceManager.GetString("ResultCode_BCK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр команды не в диапазоне..
        /// </summary>
        internal static string ResultCode_N04 {
            get {
                return ResourceManager.GetString("ResultCode_N04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество запрошенных событий более 8 (NE или NR)..
        /// </summary>
        internal static string ResultCode_N05 {
            get {
                return ResourceManager.GetString("ResultCode_N05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильный префикс (NP)..
        /// </summary>
        internal static string ResultCode_N06 {
            get {
                return ResourceManager.GetString("ResultCode_N06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пароль неправильный..
        /// </summary>
        internal static string ResultCode_N07 {
            get {
                return ResourceManager.GetString("ResultCode_N07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильный порядок записи (без действительной ссылки)..
        /// </summary>
        internal static string ResultCode_N08 {
            get {
                return ResourceManager.GetString("ResultCode_N08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильный порядок ссылки (без команды номера)..
        /// </summary>
        internal static string ResultCode_N09 {
            get {
                return ResourceManager.GetString("ResultCode_N09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Слишком длинный ответ. Способ форматирования вызовет переполнение предоставленного буфера. Ограничьте запрос (например, одна команда за раз)..
        /// </summary>
        internal static string ResultCode_N10 {
            get {
                return ResourceManager.GetString("ResultCode_N10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство номер 0 проверки не выполняется ALL (номер=0)..
        /// </summary>
        internal static string ResultCode_N11 {
            get {
                return ResourceManager.GetString("ResultCode_N11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ALL (номер=0) не работает с этой командой..
        /// </summary>
        internal static string ResultCode_N12 {
            get {
                return ResourceManager.GetString("ResultCode_N12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порядок пакет имеет неправильный параметр..
        /// </summary>
        internal static string ResultCode_N13 {
            get {
                return ResourceManager.GetString("ResultCode_N13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вход в использование (управляемый другим входом)..
        /// </summary>
        internal static string ResultCode_N14 {
            get {
                return ResourceManager.GetString("ResultCode_N14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный номер раздела («ПРТ» только команда)..
        /// </summary>
        internal static string ResultCode_N15 {
            get {
                return ResourceManager.GetString("ResultCode_N15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заказ слишком длинный..
        /// </summary>
        internal static string ResultCode_N16 {
            get {
                return ResourceManager.GetString("ResultCode_N16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный номер пользователя (команда только «USR»)..
        /// </summary>
        internal static string ResultCode_N17 {
            get {
                return ResourceManager.GetString("ResultCode_N17", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный идентификатор пользователя (пользователь не сохранен)..
        /// </summary>
        internal static string ResultCode_N18 {
            get {
                return ResourceManager.GetString("ResultCode_N18", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный оператор (отсутствует или неправильный символ префикса)..
        /// </summary>
        internal static string ResultCode_N19 {
            get {
                return ResourceManager.GetString("ResultCode_N19", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный контроль устройства (устройство не существует)..
        /// </summary>
        internal static string ResultCode_N20 {
            get {
                return ResourceManager.GetString("ResultCode_N20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить тревоги, сообщения, неисправности, обойти проверку, изменить текст зоны. действителен только для зон. Этот контроллер (номер зоны больше максимального в системе)..
        /// </summary>
        internal static string ResultCode_N21 {
            get {
                return ResourceManager.GetString("ResultCode_N21", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить событие для записи в память..
        /// </summary>
        internal static string ResultCode_N22 {
            get {
                return ResourceManager.GetString("ResultCode_N22", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить номер тега пользователя неверно..
        /// </summary>
        internal static string ResultCode_N23 {
            get {
                return ResourceManager.GetString("ResultCode_N23", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;ARM&quot; контрольки команда, есть зоны, имеет виды неправильно..
        /// </summary>
        internal static string ResultCode_N24 {
            get {
                return ResourceManager.GetString("ResultCode_N24", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бит длина написать нарушение (как битов не совпадает с количеством зон или название слишком много символов)..
        /// </summary>
        internal static string ResultCode_N25 {
            get {
                return ResourceManager.GetString("ResultCode_N25", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись выхода по-прежнему ожидают, невозможно переключить. сделать&quot; стоят&quot;, это отменит выход времени записи..
        /// </summary>
        internal static string ResultCode_N26 {
            get {
                return ResourceManager.GetString("ResultCode_N26", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обращение запрещено. Некоторые операции разрешены только после %ProSys% будет назначен пароль главного сервисного представителя application(RMT). Можно использовать команда «PASSC» чтобы изменить пароль..
        /// </summary>
        internal static string ResultCode_N27 {
            get {
                return ResourceManager.GetString("ResultCode_N27", resourceCulture);
            }
        }
    }
}
