namespace QuadeDor.welvenia_run.Properties {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen, чтобы
    // перегенерировать этот класс со строгой типизацией.
    // Чтобы добавить условный атрибут, измените файл ASPX или .ResX, а затем перезапустите ResGen.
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
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.welvenia_run.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Вход в АСКД {0}.
        /// </summary>
        internal static string AcsEntry {
            get {
                return ResourceManager.GetString("AcsEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выход из АСКД {0}.
        /// </summary>
        internal static string AcsExit {
            get {
                return ResourceManager.GetString("AcsExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начинаем поиск контроллеров Welvenia...
        /// </summary>
        internal static string BeginSearching {
            get {
                return ResourceManager.GetString("BeginSearching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение настроек соединения не может быть реализовано. Настройки соединения были изменены.
        /// </summary>
        internal static string ConnectionChangeDelayed {
            get {
                return ResourceManager.GetString("ConnectionChangeDelayed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь с контроллером потеряна. Ошибка: {0}.
        /// </summary>
        internal static string ConnectionError {
            get {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь с контроллером установлена.
        /// </summary>
        internal static string ConnectionEstablished {
            get {
                return ResourceManager.GetString("ConnectionEstablished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контроллер {0} не поддерживает запись часового пояса. Прошивка версии {1}..
        /// </summary>
        internal static string CtrlAddrNotSupportedFormat {
            get {
                return ResourceManager.GetString("CtrlAddrNotSupportedFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контроллер не поддерживает запись часового пояса.
        /// </summary>
        internal static string CtrlAddrNotSupportedOldFormat {
            get {
                return ResourceManager.GetString("CtrlAddrNotSupportedOldFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открываем замок {0}.
        /// </summary>
        internal static string CtrlAlarmOpen {
            get {
                return ResourceManager.GetString("CtrlAlarmOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Успех!.
        /// </summary>
        internal static string CtrlCfgSuccess {
            get {
                return ResourceManager.GetString("CtrlCfgSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрываем замок на вход на {0}.
        /// </summary>
        internal static string CtrlCloseEntry {
            get {
                return ResourceManager.GetString("CtrlCloseEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрываем замок на выход {0}.
        /// </summary>
        internal static string CtrlCloseExit {
            get {
                return ResourceManager.GetString("CtrlCloseExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление прошивки контроллера..
        /// </summary>
        internal static string CtrlFlashUpdate {
            get {
                return ResourceManager.GetString("CtrlFlashUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на FreeLogic записана успешно на ECR {0}.
        /// </summary>
        internal static string CtrlFLWritten {
            get {
                return ResourceManager.GetString("CtrlFLWritten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Попытка полной перезаписи в процессе...
        /// </summary>
        internal static string CtrlFullWriteInProcess {
            get {
                return ResourceManager.GetString("CtrlFullWriteInProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес: {0}, номер: {1}, версия: {2}.
        /// </summary>
        internal static string CtrlInfoFormat {
            get {
                return ResourceManager.GetString("CtrlInfoFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На контроллере параметры FreeLogic, не совпадающие с программными.
        /// </summary>
        internal static string CtrlInvalidFreeLogic {
            get {
                return ResourceManager.GetString("CtrlInvalidFreeLogic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба не запущена, попробуйте еще раз позже.
        /// </summary>
        internal static string CtrlNotInited {
            get {
                return ResourceManager.GetString("CtrlNotInited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неподдерживаемая версия средств управления для выбранного контроллера.
        /// </summary>
        internal static string CtrlNotSupported {
            get {
                return ResourceManager.GetString("CtrlNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открываем замок на вход на {0}.
        /// </summary>
        internal static string CtrlOpenEntry {
            get {
                return ResourceManager.GetString("CtrlOpenEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открываем замок на выход {0}.
        /// </summary>
        internal static string CtrlOpenExit {
            get {
                return ResourceManager.GetString("CtrlOpenExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При чтении настроек контроллера с устройства {0} произошла ошибка.
        /// </summary>
        internal static string CtrlReadErrorAddressFormat {
            get {
                return ResourceManager.GetString("CtrlReadErrorAddressFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По данному месту в карте памяти не было записано ни одного параметра.
        /// </summary>
        internal static string CtrlResetEventBounds {
            get {
                return ResourceManager.GetString("CtrlResetEventBounds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый адрес: {0}, номер: {1}, версия: {2} успешно записаны.
        /// </summary>
        internal static string CtrlSetAddressInfo {
            get {
                return ResourceManager.GetString("CtrlSetAddressInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый адрес: {0}, успешно записан.
        /// </summary>
        internal static string CtrlSetAddressInfo1 {
            get {
                return ResourceManager.GetString("CtrlSetAddressInfo1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый номер: {0}, успешно записан.
        /// </summary>
        internal static string CtrlSetAddressInfo2 {
            get {
                return ResourceManager.GetString("CtrlSetAddressInfo2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новая версия: {0}, успешно записана.
        /// </summary>
        internal static string CtrlSetAddressInfo3 {
            get {
                return ResourceManager.GetString("CtrlSetAddressInfo3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для применения настроек может понадобиться [пере]запуск нескольких серверов Welvenia.
        /// </summary>
        internal static string CtrlSetAddressReboot {
            get {
                return ResourceManager.GetString("CtrlSetAddressReboot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Синхронизация времени на контроллерах выполнена.
        /// </summary>
        internal static string CtrlTimeSync {
            get {
                return ResourceManager.GetString("CtrlTimeSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрываем замок {0}.
        /// </summary>
        internal static string CtrlUndoAlarmOpen {
            get {
                return ResourceManager.GetString("CtrlUndoAlarmOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На устройстве уже существует контроллер с адресом {0}.
        /// </summary>
        internal static string DuplicateControllerAddressFormat {
            get {
                return ResourceManager.GetString("DuplicateControllerAddressFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь {0} изменился!.
        /// </summary>
        internal static string DynamicUserChanging {
            get {
                return ResourceManager.GetString("DynamicUserChanging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователю {0} присвоен признак или сектор пребывания {1}.
        /// </summary>
        internal static string DynamicUserLocationChanging {
            get {
                return ResourceManager.GetString("DynamicUserLocationChanging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаляем динамический объект пользователя {0}.
        /// </summary>
        internal static string DynamicUserRemoving {
            get {
                return ResourceManager.GetString("DynamicUserRemoving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка!!!.
        /// </summary>
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аварийное открывание замка {0}.
        /// </summary>
        internal static string EventExApb {
            get {
                return ResourceManager.GetString("EventExApb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание подтверждения от {0}.
        /// </summary>
        internal static string EventExApprove {
            get {
                return ResourceManager.GetString("EventExApprove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание подтверждения от {0} закончилась по таймауту.
        /// </summary>
        internal static string EventExApproveTimeout {
            get {
                return ResourceManager.GetString("EventExApproveTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь {0} не подтвержден объектом доступа.
        /// </summary>
        internal static string EventExBadApprove {
            get {
                return ResourceManager.GetString("EventExBadApprove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Жесткий запрет доступа для пользователя {0}.
        /// </summary>
        internal static string EventExBlocking {
            get {
                return ResourceManager.GetString("EventExBlocking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вход по карте гостя {0}.
        /// </summary>
        internal static string EventExGuestCard {
            get {
                return ResourceManager.GetString("EventExGuestCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавляем пользователя на учет парковки УК.
        /// </summary>
        internal static string EventExParking {
            get {
                return ResourceManager.GetString("EventExParking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь {0} достиг лимита парковки УК.
        /// </summary>
        internal static string EventExParkingLimit {
            get {
                return ResourceManager.GetString("EventExParkingLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь {0} не попадает под часовой пояс [{1}].
        /// </summary>
        internal static string EventExTimeZone {
            get {
                return ResourceManager.GetString("EventExTimeZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный PIN-код для пользователя {0}.
        /// </summary>
        internal static string EventExWrongPin {
            get {
                return ResourceManager.GetString("EventExWrongPin", resourceCulture);
            }
        }
        
        internal static string ExSprUserPmType1 {
            get {
                return ResourceManager.GetString("ExSprUserPmType1", resourceCulture);
            }
        }
        
        internal static string ExSprUserPmType2 {
            get {
                return ResourceManager.GetString("ExSprUserPmType2", resourceCulture);
            }
        }
        
        internal static string ExSprUserPmType3 {
            get {
                return ResourceManager.GetString("ExSprUserPmType3", resourceCulture);
            }
        }
        
        internal static string ExSprUserPmType4 {
            get {
                return ResourceManager.GetString("ExSprUserPmType4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный адрес контроллера {0}.
        /// </summary>
        internal static string InvalidControllerAddressFormat {
            get {
                return ResourceManager.GetString("InvalidControllerAddressFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимая версия контроллера {0} для записи параметров.
        /// </summary>
        internal static string InvalidControllerVersion {
            get {
                return ResourceManager.GetString("InvalidControllerVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя выполнить поиск.
        /// </summary>
        internal static string InvalidSearchBounds {
            get {
                return ResourceManager.GetString("InvalidSearchBounds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аналоговое значение для вычисления счетчика ограничения от {0}.
        /// </summary>
        internal static string LimitCounterAnalogValue {
            get {
                return ResourceManager.GetString("LimitCounterAnalogValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверные аргументы функции Limit..
        /// </summary>
        internal static string LimitCounterBadArgs {
            get {
                return ResourceManager.GetString("LimitCounterBadArgs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователи {0}-{1} на таймзоне {2}, с лимитом {3}.
        /// </summary>
        internal static string LimitCounterBoundsEcho {
            get {
                return ResourceManager.GetString("LimitCounterBoundsEcho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данный контроллер ({0}) не поддерживает счетчик ограничения пропускной способности.
        /// </summary>
        internal static string LimitCounterErrorUnsupported {
            get {
                return ResourceManager.GetString("LimitCounterErrorUnsupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс значения от {0}.
        /// </summary>
        internal static string LimitCounterResetEcho {
            get {
                return ResourceManager.GetString("LimitCounterResetEcho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры для счетчика ограничения от {0}.
        /// </summary>
        internal static string LimitCounterSetEcho {
            get {
                return ResourceManager.GetString("LimitCounterSetEcho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отчет об объездах - {0}.
        /// </summary>
        internal static string LoggerCaption {
            get {
                return ResourceManager.GetString("LoggerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствуют параметры настроек контроллера.
        /// </summary>
        internal static string NoParametersError {
            get {
                return ResourceManager.GetString("NoParametersError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную иконку, похожую на ($this.notifyIcon.Icon).
        /// </summary>
        internal static System.Drawing.Icon notifyIcon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поиск, начатый {0} завершен. Время работы {1}..
        /// </summary>
        internal static string SearchCompletedFormat {
            get {
                return ResourceManager.GetString("SearchCompletedFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поиск в процессе...
        /// </summary>
        internal static string SearchingInProcess {
            get {
                return ResourceManager.GetString("SearchingInProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись прекращена. Таблица пользователей пуста..
        /// </summary>
        internal static string SprNoUsefullUsers {
            get {
                return ResourceManager.GetString("SprNoUsefullUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки часового пояса не установлены. Проверьте конфигурацию пользователей..
        /// </summary>
        internal static string SprTzNotConfigured {
            get {
                return ResourceManager.GetString("SprTzNotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Часовой пояс записан успешно на ECR {0}.
        /// </summary>
        internal static string SprTZWritten {
            get {
                return ResourceManager.GetString("SprTZWritten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Записано пользователей {0}/{1}.
        /// </summary>
        internal static string SprUsersWritten {
            get {
                return ResourceManager.GetString("SprUsersWritten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Достигнут лимит пользователей для данного контроллера ({0}).
        /// </summary>
        internal static string UserLimitReached {
            get {
                return ResourceManager.GetString("UserLimitReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Достигнут общий лимит пользователей.
        ///Параметры {0}-{1} не будут записаны..
        /// </summary>
        internal static string UserMaxLimitReached {
            get {
                return ResourceManager.GetString("UserMaxLimitReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь {0} не найден в справочнике.
        /// </summary>
        internal static string UserNotFoundInStore {
            get {
                return ResourceManager.GetString("UserNotFoundInStore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полная перезапись пользователей {0}-{1}.
        /// </summary>
        internal static string UsersWriteBeginTotal {
            get {
                return ResourceManager.GetString("UsersWriteBeginTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Записано {0}/{1} для контроллера {2}.
        /// </summary>
        internal static string UserWriteProgressFormat {
            get {
                return ResourceManager.GetString("UserWriteProgressFormat", resourceCulture);
            }
        }
    }
}
