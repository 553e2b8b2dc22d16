namespace DebugForm.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DebugForm.Properties.Resources", typeof(Resources).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применить ко всем формам.
        /// </summary>
        public static string AllFormApply {
            get {
                return ResourceManager.GetString("AllFormApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим.
        /// </summary>
        public static string AllFormsMode {
            get {
                return ResourceManager.GetString("AllFormsMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        public static string AllFormsName {
            get {
                return ResourceManager.GetString("AllFormsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Правило.
        /// </summary>
        public static string AllFormsRule {
            get {
                return ResourceManager.GetString("AllFormsRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Источник.
        /// </summary>
        public static string AllFormsSource {
            get {
                return ResourceManager.GetString("AllFormsSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текст.
        /// </summary>
        public static string AllFormsText {
            get {
                return ResourceManager.GetString("AllFormsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действие.
        /// </summary>
        public static string ColumnAction {
            get {
                return ResourceManager.GetString("ColumnAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ID сети.
        /// </summary>
        public static string ColumnCoreId {
            get {
                return ResourceManager.GetString("ColumnCoreId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип сети.
        /// </summary>
        public static string ColumnCoreType {
            get {
                return ResourceManager.GetString("ColumnCoreType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время.
        /// </summary>
        public static string ColumnTime {
            get {
                return ResourceManager.GetString("ColumnTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ядро не найдено, продолжить?.
        /// </summary>
        public static string CoreNotFoundContinue {
            get {
                return ResourceManager.GetString("CoreNotFoundContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меню инициализации общих параметров.
        /// </summary>
        public static string CSFormCaption {
            get {
                return ResourceManager.GetString("CSFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на НАЗВАНИЕ ПАРАМЕТРА.
        /// </summary>
        public static string CSFormParameterName {
            get {
                return ResourceManager.GetString("CSFormParameterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название параметра не может быть пустым.
        /// </summary>
        public static string CSFormParamWarningEmpty {
            get {
                return ResourceManager.GetString("CSFormParamWarningEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр с таким именем уже существует.
        /// </summary>
        public static string CSFormParamWarningExists {
            get {
                return ResourceManager.GetString("CSFormParamWarningExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную иконку типа System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon defaultIcon {
            get {
                object obj = ResourceManager.GetObject("defaultIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дамп был записан в папку %ProgramData%\DRAREREX.
        /// </summary>
        public static string DumpMadeText {
            get {
                return ResourceManager.GetString("DumpMadeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка!.
        /// </summary>
        public static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтры подсветки строк.
        /// </summary>
        public static string FSFormCaption {
            get {
                return ResourceManager.GetString("FSFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вкл..
        /// </summary>
        public static string FSFormColumnEnableShort {
            get {
                return ResourceManager.GetString("FSFormColumnEnableShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет.
        /// </summary>
        public static string FSFormFilterColor {
            get {
                return ResourceManager.GetString("FSFormFilterColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить фильтр.
        /// </summary>
        public static string FSFormMenuAddOption {
            get {
                return ResourceManager.GetString("FSFormMenuAddOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить фильтр.
        /// </summary>
        public static string FSFormMenuRemoveOption {
            get {
                return ResourceManager.GetString("FSFormMenuRemoveOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый фильтр {0}.
        /// </summary>
        public static string FSFormNewFilterName {
            get {
                return ResourceManager.GetString("FSFormNewFilterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;%appdata%\Intellect\config\LogViewerP.by_filter&quot;.
        /// </summary>
        public static string LSFormApplyColumnsModeFmt {
            get {
                return ResourceManager.GetString("LSFormApplyColumnsModeFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;%appdata%\Intellect\config\LogViewer.by_filter&quot;.
        /// </summary>
        public static string LSFormApplyFiltersModeFmt {
            get {
                return ResourceManager.GetString("LSFormApplyFiltersModeFmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;%appdata%\Drarerex\config\SysMessagesColors.conf&quot;.
        /// </summary>
        public static string LSFormApplyPredefinedColors {
            get {
                return ResourceManager.GetString("LSFormApplyPredefinedColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меню настроек окна сообщений.
        /// </summary>
        public static string LSFormCaption {
            get {
                return ResourceManager.GetString("LSFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить.
        /// </summary>
        public static string MainFormClearBtn {
            get {
                return ResourceManager.GetString("MainFormClearBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтры.
        /// </summary>
        public static string MainFormFiltersEnabledCheck {
            get {
                return ResourceManager.GetString("MainFormFiltersEnabledCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки.
        /// </summary>
        public static string MainFormLogSettingsBtn {
            get {
                return ResourceManager.GetString("MainFormLogSettingsBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дамп.
        /// </summary>
        public static string MainFormMakeDumpBtn {
            get {
                return ResourceManager.GetString("MainFormMakeDumpBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перезапуск.
        /// </summary>
        public static string MainFormRestartBtn {
            get {
                return ResourceManager.GetString("MainFormRestartBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис.
        /// </summary>
        public static string MainFormServiceBtn {
            get {
                return ResourceManager.GetString("MainFormServiceBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выключить.
        /// </summary>
        public static string MainFormShutdownBtn {
            get {
                return ResourceManager.GetString("MainFormShutdownBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запустить.
        /// </summary>
        public static string MainFormStartBtn {
            get {
                return ResourceManager.GetString("MainFormStartBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановить.
        /// </summary>
        public static string MainFormStopBtn {
            get {
                return ResourceManager.GetString("MainFormStopBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меню работы с сообщениями.
        /// </summary>
        public static string MFormCaption {
            get {
                return ResourceManager.GetString("MFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общая категория.
        /// </summary>
        public static string MFormPropCommonCategory {
            get {
                return ResourceManager.GetString("MFormPropCommonCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действие.
        /// </summary>
        public static string MFormPropNameAction {
            get {
                return ResourceManager.GetString("MFormPropNameAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ID источника.
        /// </summary>
        public static string MFormPropNameSourceId {
            get {
                return ResourceManager.GetString("MFormPropNameSourceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип источника.
        /// </summary>
        public static string MFormPropNameSourceType {
            get {
                return ResourceManager.GetString("MFormPropNameSourceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры.
        /// </summary>
        public static string MFormPropParamsCategoty {
            get {
                return ResourceManager.GetString("MFormPropParamsCategoty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет параметров.
        /// </summary>
        public static string NoParametersError {
            get {
                return ResourceManager.GetString("NoParametersError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меню работы с осями.
        /// </summary>
        public static string OSFormCaption {
            get {
                return ResourceManager.GetString("OSFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активировать.
        /// </summary>
        public static string OSFormEnableCheck {
            get {
                return ResourceManager.GetString("OSFormEnableCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод &quot;SetState&quot; является инвертированным.
        /// </summary>
        public static string OSFormInvertedCheck {
            get {
                return ResourceManager.GetString("OSFormInvertedCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры.
        /// </summary>
        public static string OSFormParameterLabel {
            get {
                return ResourceManager.GetString("OSFormParameterLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меню подсветки системных сообщений.
        /// </summary>
        public static string SFormCaption {
            get {
                return ResourceManager.GetString("SFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &lt;Добавить колонку&gt;.
        /// </summary>
        public static string SFormColumnAddColumn {
            get {
                return ResourceManager.GetString("SFormColumnAddColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общее количество.
        /// </summary>
        public static string SFormColumnCount {
            get {
                return ResourceManager.GetString("SFormColumnCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название параметра.
        /// </summary>
        public static string SFormColumnParameterName {
            get {
                return ResourceManager.GetString("SFormColumnParameterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &lt;Удалить колонку&gt;.
        /// </summary>
        public static string SFormColumnRemoveColumn {
            get {
                return ResourceManager.GetString("SFormColumnRemoveColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сокращённое имя.
        /// </summary>
        public static string SFormColumnShortDescription {
            get {
                return ResourceManager.GetString("SFormColumnShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ↓.
        /// </summary>
        public static string SFormDonwBtn {
            get {
                return ResourceManager.GetString("SFormDonwBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтры.
        /// </summary>
        public static string SFormGroupFilters {
            get {
                return ResourceManager.GetString("SFormGroupFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доп. параметры.
        /// </summary>
        public static string SFormGroupParamColumns {
            get {
                return ResourceManager.GetString("SFormGroupParamColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предопределённые цвета.
        /// </summary>
        public static string SFormGroupPredefColors {
            get {
                return ResourceManager.GetString("SFormGroupPredefColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить.
        /// </summary>
        public static string SFormLoadBtn {
            get {
                return ResourceManager.GetString("SFormLoadBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить фильтр.
        /// </summary>
        public static string SFormMenuAddFilter {
            get {
                return ResourceManager.GetString("SFormMenuAddFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить фильтр.
        /// </summary>
        public static string SFormMenuRemoveFilter {
            get {
                return ResourceManager.GetString("SFormMenuRemoveFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить.
        /// </summary>
        public static string SFormSaveBtn {
            get {
                return ResourceManager.GetString("SFormSaveBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ACS-Дин...
        /// </summary>
        public static string SFormSysColorACSDynamic {
            get {
                return ResourceManager.GetString("SFormSysColorACSDynamic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание&gt;Изменение&gt;Удаление.
        /// </summary>
        public static string SFormSysColorCrUpdDel {
            get {
                return ResourceManager.GetString("SFormSysColorCrUpdDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет цвета.
        /// </summary>
        public static string SFormSysColorDefault {
            get {
                return ResourceManager.GetString("SFormSysColorDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начальные значения установки параметров.
        /// </summary>
        public static string SFormSysColorInitSetParams {
            get {
                return ResourceManager.GetString("SFormSysColorInitSetParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменения состояние.
        /// </summary>
        public static string SFormSysColorSetState {
            get {
                return ResourceManager.GetString("SFormSysColorSetState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ↑.
        /// </summary>
        public static string SFormUpBtn {
            get {
                return ResourceManager.GetString("SFormUpBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Форма отправки сообщений.
        /// </summary>
        public static string SOFormCaption {
            get {
                return ResourceManager.GetString("SOFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продолжить.
        /// </summary>
        public static string SOFormContinueBtn {
            get {
                return ResourceManager.GetString("SOFormContinueBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправить глобально.
        /// </summary>
        public static string SOFormGlobalRadio {
            get {
                return ResourceManager.GetString("SOFormGlobalRadio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ИД объекта системы должен быть пустым.
        ///Тип объекта системы может быть произвольным или немного
        ///содержательным и носить информационный характер.
        ///№ назначение сообщения - в примере visual_interface.
        ///
        ///Действие - действие, выполняемое сообщением системы, напри [остаток строки не уместился].
        /// </summary>
        public static string SOFormGlobalToolTip {
            get {
                return ResourceManager.GetString("SOFormGlobalToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправить в модуль.
        /// </summary>
        public static string SOFormModuleRadio {
            get {
                return ResourceManager.GetString("SOFormModuleRadio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на №Отправка сообщения определенному модулю системы
        ///ИД объекта  и ИД источника обязательны.
        ///
        ///Также можно выбирать тип сообщения -  системное или объектное.
        ///Действие - действие, выполняемое сообщением системы, например, START_DEVICE.
        ///
        ///Также можно производить отправку
        ///в CОRЕ со своими параметрами.
        ///Например:Тип объекта -&gt;  CORE,
        ///ИД объекта system,
        ///ИД источника - TimerSimulator
        ///Действие - WORKING
        ///Те [остаток строки не уместился].
        /// </summary>
        public static string SOFormModuleToolTip {
            get {
                return ResourceManager.GetString("SOFormModuleToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправить по типу.
        /// </summary>
        public static string SOFormModuleTypeRadio {
            get {
                return ResourceManager.GetString("SOFormModuleTypeRadio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на №Отправка сообщения всем модулям системы с определенного типа объекта системы
        ///ИД объекта должен быть пустым.
        ///
        ///Также можно выбирать тип сообщения -  системное или объектное.
        ///
        ///Действие - действие, выполняемое сообщением системы, например, START_DEVICE.
        ///
        ///Например:
        ///Тип объекта - СS_LIGHT,
        ///ИД-объекта должен быть пустым,
        ///ИД источника - АСС_&lt;№ АСС-&gt;, если указано звездочка (*) то всем ACC,
        ///Действие - APPLY_CONFIGURATION,
        ///Параметры - EnableDebug:0 (Отпра [остаток строки не уместился].
        /// </summary>
        public static string SOFormModuleTypeToolTip {
            get {
                return ResourceManager.GetString("SOFormModuleTypeToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить как.
        /// </summary>
        public static string SOFormSaveAsGroup {
            get {
                return ResourceManager.GetString("SOFormSaveAsGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправить в модуль.
        /// </summary>
        public static string SOFormUniqueRadio {
            get {
                return ResourceManager.GetString("SOFormUniqueRadio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на №Отправка сообщения определенному модулю системы
        ///ИД объекта  и ИД источника обязательны.
        ///
        ///Также можно выбирать тип сообщения -  системное или объектное.
        ///Действие - действие, выполняемое сообщением системы, например, START_DEVICE.
        ///
        ///Также можно производить отправку
        ///в CОRЕ со своими параметрами.
        ///Например:Тип объекта -&gt;  CORE,
        ///ИД объекта system,
        ///ИД источника - TimerSimulator
        ///Действие - WORKING
        ///Те [остаток строки не уместился].
        /// </summary>
        public static string SOFormUniqueToolTip {
            get {
                return ResourceManager.GetString("SOFormUniqueToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Xml-файл фильтров|*.xml.
        /// </summary>
        public static string SystemFilterFileTypes {
            get {
                return ResourceManager.GetString("SystemFilterFileTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно загрузить содержимое фильтров.
        /// </summary>
        public static string SystemUnableToLoadFilters {
            get {
                return ResourceManager.GetString("SystemUnableToLoadFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно сохранить файл фильтров.
        /// </summary>
        public static string SystemUnableToSaveFilters {
            get {
                return ResourceManager.GetString("SystemUnableToSaveFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Компьютер будет перезагружен через 15 сек!.
        /// </summary>
        public static string WatchdogWarning {
            get {
                return ResourceManager.GetString("WatchdogWarning", resourceCulture);
            }
        }
    }
}
