namespace ExtensionLib.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан средствами StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл ResX и снова запустите ResGen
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
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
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
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap add_picture {
            get {
                object obj = ResourceManager.GetObject("add_picture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пожалуйста, примените карту сотрудника на устройстве и нажмите Продолжить.
        /// </summary>
        internal static string ApplyCard {
            get {
                return ResourceManager.GetString("ApplyCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Идентификационные данные.
        /// </summary>
        internal static string Authorization {
            get {
                return ResourceManager.GetString("Authorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Код.
        /// </summary>
        internal static string AuthPass {
            get {
                return ResourceManager.GetString("AuthPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отменить.
        /// </summary>
        internal static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применить.
        /// </summary>
        internal static string CaptionApply {
            get {
                return ResourceManager.GetString("CaptionApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        internal static string CaptionCancel {
            get {
                return ResourceManager.GetString("CaptionCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки.
        /// </summary>
        internal static string CaptionCustomize {
            get {
                return ResourceManager.GetString("CaptionCustomize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сфотографировать.
        /// </summary>
        internal static string Capture {
            get {
                return ResourceManager.GetString("Capture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка....
        /// </summary>
        internal static string CardGenUIErrorCaption {
            get {
                return ResourceManager.GetString("CardGenUIErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Генератор карт доступа Veldedor.
        /// </summary>
        internal static string CardGenUIExtName {
            get {
                return ResourceManager.GetString("CardGenUIExtName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на [{0}] Формат: [{1}] с ошибкой.
        /// </summary>
        internal static string CardGenUIFormat {
            get {
                return ResourceManager.GetString("CardGenUIFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на [{0}] Формат: [{1}] ограничение по максимальному количеству карт на сотрудника..
        /// </summary>
        internal static string CardGenUILimit {
            get {
                return ResourceManager.GetString("CardGenUILimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на [{0}] У вас недостаточно прав для записи карты сотрудникам..
        /// </summary>
        internal static string CardGenUIRights {
            get {
                return ResourceManager.GetString("CardGenUIRights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка системы..
        /// </summary>
        internal static string CardGenUISysError {
            get {
                return ResourceManager.GetString("CardGenUISysError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на [{0}] Формат: [{1}] достигнут лимит попыток чтения..
        /// </summary>
        internal static string CardGenUITryLimit {
            get {
                return ResourceManager.GetString("CardGenUITryLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обычная карта.
        /// </summary>
        internal static string CardType0 {
            get {
                return ResourceManager.GetString("CardType0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта для сотрудника без повторного входа.
        /// </summary>
        internal static string CardType1 {
            get {
                return ResourceManager.GetString("CardType1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта для посетителя.
        /// </summary>
        internal static string CardType10 {
            get {
                return ResourceManager.GetString("CardType10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта принуждения.
        /// </summary>
        internal static string CardType11 {
            get {
                return ResourceManager.GetString("CardType11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта вызова лифта.
        /// </summary>
        internal static string CardType2 {
            get {
                return ResourceManager.GetString("CardType2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта с квотой/льготами.
        /// </summary>
        internal static string CardType3 {
            get {
                return ResourceManager.GetString("CardType3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта невидимка.
        /// </summary>
        internal static string CardType4 {
            get {
                return ResourceManager.GetString("CardType4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта суперпользователя.
        /// </summary>
        internal static string CardType5 {
            get {
                return ResourceManager.GetString("CardType5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта расширения.
        /// </summary>
        internal static string CardType6 {
            get {
                return ResourceManager.GetString("CardType6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта отбоя тревоги.
        /// </summary>
        internal static string CardType7 {
            get {
                return ResourceManager.GetString("CardType7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тлелнфон: карта может быть привязана к телефонному номеру.
        /// </summary>
        internal static string CardType8 {
            get {
                return ResourceManager.GetString("CardType8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта гостя.
        /// </summary>
        internal static string CardType9 {
            get {
                return ResourceManager.GetString("CardType9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип карты:.
        /// </summary>
        internal static string CardTypeLabel {
            get {
                return ResourceManager.GetString("CardTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден указатель функции с именем &apos;{0}&apos;.
        /// </summary>
        internal static string CoreError1 {
            get {
                return ResourceManager.GetString("CoreError1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось перейти по указателю функции.
        /// </summary>
        internal static string CoreError2 {
            get {
                return ResourceManager.GetString("CoreError2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство не найдено.
        /// </summary>
        internal static string DeviceNotFound {
            get {
                return ResourceManager.GetString("DeviceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка!.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соединение закрыто. Что-то мешает или устройство занято. Пожалуйста, проверьте и попробуйте снова..
        /// </summary>
        internal static string ErrorConnection {
            get {
                return ResourceManager.GetString("ErrorConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сессия сбоит!.
        /// </summary>
        internal static string ErrorDeviceSessionIsInvalid {
            get {
                return ResourceManager.GetString("ErrorDeviceSessionIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция с устройством успешно завершена, ErrorCode: 1.
        /// </summary>
        internal static string ErrorSuccess {
            get {
                return ResourceManager.GetString("ErrorSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка нарушения устройств. Пожалуйста, перезапустите ваше устройство или обратитесь за помощью..
        /// </summary>
        internal static string ErrorSystemFail {
            get {
                return ResourceManager.GetString("ErrorSystemFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбой устройства. Пожалуйста, повторите попытку..
        /// </summary>
        internal static string ErrorTimeout {
            get {
                return ResourceManager.GetString("ErrorTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пожалуйста, попробуйте еще раз..
        /// </summary>
        internal static string ErrorTryAgain {
            get {
                return ResourceManager.GetString("ErrorTryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ext_img_face {
            get {
                object obj = ResourceManager.GetObject("ext_img_face", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ext_img_finger {
            get {
                object obj = ResourceManager.GetObject("ext_img_finger", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите устройство Veldedor.
        /// </summary>
        internal static string ExtDialogTitle {
            get {
                return ResourceManager.GetString("ExtDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фотография.
        /// </summary>
        internal static string FaceCaptureFormTitle {
            get {
                return ResourceManager.GetString("FaceCaptureFormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Снять отпечатки пальцев.
        /// </summary>
        internal static string FingerprintCaptureFormTitle {
            get {
                return ResourceManager.GetString("FingerprintCaptureFormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройства Veldedor.
        /// </summary>
        internal static string FormCaption {
            get {
                return ResourceManager.GetString("FormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fPrint_exists {
            get {
                object obj = ResourceManager.GetObject("fPrint_exists", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fPrint_modify {
            get {
                object obj = ResourceManager.GetObject("fPrint_modify", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fPrint_move {
            get {
                object obj = ResourceManager.GetObject("fPrint_move", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap hands {
            get {
                object obj = ResourceManager.GetObject("hands", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Veldedor Лицо.
        /// </summary>
        internal static string VeldedorFace {
            get {
                return ResourceManager.GetString("VeldedorFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Veldedor Отпечатки пальцев.
        /// </summary>
        internal static string VeldedorFingerprints {
            get {
                return ResourceManager.GetString("VeldedorFingerprints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильное имя пользователя или пароль.
        /// </summary>
        internal static string IncorrectUsrOrPass {
            get {
                return ResourceManager.GetString("IncorrectUsrOrPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку.
        /// </summary>
        internal static string InitializationError {
            get {
                return ResourceManager.GetString("InitializationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap k1t605 {
            get {
                object obj = ResourceManager.GetObject("k1t605", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap k1t606 {
            get {
                object obj = ResourceManager.GetObject("k1t606", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap k1t671 {
            get {
                object obj = ResourceManager.GetObject("k1t671", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap K26 {
            get {
                object obj = ResourceManager.GetObject("K26", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap K28 {
            get {
                object obj = ResourceManager.GetObject("K28", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap k5603 {
            get {
                object obj = ResourceManager.GetObject("k5603", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пароль:.
        /// </summary>
        internal static string LabelPassword {
            get {
                return ResourceManager.GetString("LabelPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь:.
        /// </summary>
        internal static string LabelUsername {
            get {
                return ResourceManager.GetString("LabelUsername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта принуждения.
        /// </summary>
        internal static string LeaderCard {
            get {
                return ResourceManager.GetString("LeaderCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное количество попыток чтения карты.
        /// </summary>
        internal static string MaxSwipeTimes {
            get {
                return ResourceManager.GetString("MaxSwipeTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap no_face {
            get {
                object obj = ResourceManager.GetObject("no_face", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ok_picture {
            get {
                object obj = ResourceManager.GetObject("ok_picture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры.
        /// </summary>
        internal static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Биометрическая информация для лица отсутствует..
        /// </summary>
        internal static string PEXTFaceDataNotPresent {
            get {
                return ResourceManager.GetString("PEXTFaceDataNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Биометрическая информация для лица присутствует..
        /// </summary>
        internal static string PEXTFaceDataPresent {
            get {
                return ResourceManager.GetString("PEXTFaceDataPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Первый шаблон лица:.
        /// </summary>
        internal static string PEXTFaceFirstTemplate {
            get {
                return ResourceManager.GetString("PEXTFaceFirstTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Второй шаблон лица:.
        /// </summary>
        internal static string PEXTFaceSecondTemplate {
            get {
                return ResourceManager.GetString("PEXTFaceSecondTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Качество шаблона лица:.
        /// </summary>
        internal static string PEXTFaceTemplateQuality {
            get {
                return ResourceManager.GetString("PEXTFaceTemplateQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0}0.
        /// </summary>
        internal static string PEXTFaceTemplateQualityFormat {
            get {
                return ResourceManager.GetString("PEXTFaceTemplateQualityFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Использовать как фото.
        /// </summary>
        internal static string PEXTFaceUseAsPhoto {
            get {
                return ResourceManager.GetString("PEXTFaceUseAsPhoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для {0} доступно отпечатков:.
        /// </summary>
        internal static string PEXTFingersLabelFormat {
            get {
                return ResourceManager.GetString("PEXTFingersLabelFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите сотрудника.
        /// </summary>
        internal static string PEXTFingersLabelInvalid {
            get {
                return ResourceManager.GetString("PEXTFingersLabelInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пальцы {0} уже сохранены..
        /// </summary>
        internal static string PEXTFingersQualityCapturedFormat {
            get {
                return ResourceManager.GetString("PEXTFingersQualityCapturedFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поместите палец на устройство.
        /// </summary>
        internal static string PressFinger {
            get {
                return ResourceManager.GetString("PressFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обзор....
        /// </summary>
        internal static string PropGridBrowse {
            get {
                return ResourceManager.GetString("PropGridBrowse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не сконфигурирован!.
        /// </summary>
        internal static string PropGridUnconfigured {
            get {
                return ResourceManager.GetString("PropGridUnconfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство готово для чтения биометрической информации.
        /// </summary>
        internal static string ReadyToBiometricData {
            get {
                return ResourceManager.GetString("ReadyToBiometricData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить.
        /// </summary>
        internal static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap remove_picture {
            get {
                object obj = ResourceManager.GetObject("remove_picture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Снятие отпечатка пальца..
        /// </summary>
        internal static string RemoveFinger {
            get {
                return ResourceManager.GetString("RemoveFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Root {
            get {
                object obj = ResourceManager.GetObject("Root", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите палец на схеме слева. Приложите палец к устройству..
        /// </summary>
        internal static string SelectFingerInvitation {
            get {
                return ResourceManager.GetString("SelectFingerInvitation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инициализация сессии..
        /// </summary>
        internal static string SessionInitialization {
            get {
                return ResourceManager.GetString("SessionInitialization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap terminal {
            get {
                object obj = ResourceManager.GetObject("terminal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку.
        /// </summary>
        internal static string VerifyMode {
            get {
                return ResourceManager.GetString("VerifyMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта.
        /// </summary>
        internal static string VModeCard {
            get {
                return ResourceManager.GetString("VModeCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сотрудник-ID.
        /// </summary>
        internal static string VModeEmployee {
            get {
                return ResourceManager.GetString("VModeEmployee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Лицо.
        /// </summary>
        internal static string VModeFace {
            get {
                return ResourceManager.GetString("VModeFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отпечаток пальца.
        /// </summary>
        internal static string VModeFinger {
            get {
                return ResourceManager.GetString("VModeFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пароль.
        /// </summary>
        internal static string VModePass {
            get {
                return ResourceManager.GetString("VModePass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на и.
        /// </summary>
        internal static string VModeSepAnd {
            get {
                return ResourceManager.GetString("VModeSepAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на или.
        /// </summary>
        internal static string VModeSepOr {
            get {
                return ResourceManager.GetString("VModeSepOr", resourceCulture);
            }
        }
    }
}
