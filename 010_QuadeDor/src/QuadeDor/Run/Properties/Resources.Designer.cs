namespace QuadeDor.run.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан средством "StronglyTypedResourceBuilder"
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.run.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string CMD_CLEAR_AC_LOG {
            get {
                return ResourceManager.GetString("CMD_CLEAR_AC_LOG", resourceCulture);
            }
        }
        
        internal static string CMD_CLEAR_ALARM_LOG {
            get {
                return ResourceManager.GetString("CMD_CLEAR_ALARM_LOG", resourceCulture);
            }
        }
        
        internal static string CMD_GET_SETTINGS {
            get {
                return ResourceManager.GetString("CMD_GET_SETTINGS", resourceCulture);
            }
        }
        
        internal static string CMD_SCAN_FINGERPRINT {
            get {
                return ResourceManager.GetString("CMD_SCAN_FINGERPRINT", resourceCulture);
            }
        }
        
        internal static string CMD_SEARCH_DEVICES {
            get {
                return ResourceManager.GetString("CMD_SEARCH_DEVICES", resourceCulture);
            }
        }
        
        internal static string CMD_SET_SETTINGS {
            get {
                return ResourceManager.GetString("CMD_SET_SETTINGS", resourceCulture);
            }
        }
        
        internal static string CMD_SYNC_TIME {
            get {
                return ResourceManager.GetString("CMD_SYNC_TIME", resourceCulture);
            }
        }
        
        internal static string CMD_UPDATE_DEVICE_INFO {
            get {
                return ResourceManager.GetString("CMD_UPDATE_DEVICE_INFO", resourceCulture);
            }
        }
        
        internal static string CMD_WRITE_USERS_DEVICE {
            get {
                return ResourceManager.GetString("CMD_WRITE_USERS_DEVICE", resourceCulture);
            }
        }
        
        internal static string ErrCode_0 {
            get {
                return ResourceManager.GetString("ErrCode_0", resourceCulture);
            }
        }
        
        internal static string ErrCode_100 {
            get {
                return ResourceManager.GetString("ErrCode_100", resourceCulture);
            }
        }
        
        internal static string ErrCode_101 {
            get {
                return ResourceManager.GetString("ErrCode_101", resourceCulture);
            }
        }
        
        internal static string ErrCode_102 {
            get {
                return ResourceManager.GetString("ErrCode_102", resourceCulture);
            }
        }
        
        internal static string ErrCode_103 {
            get {
                return ResourceManager.GetString("ErrCode_103", resourceCulture);
            }
        }
        
        internal static string ErrCode_104 {
            get {
                return ResourceManager.GetString("ErrCode_104", resourceCulture);
            }
        }
        
        internal static string ErrCode_105 {
            get {
                return ResourceManager.GetString("ErrCode_105", resourceCulture);
            }
        }
        
        internal static string ErrCode_106 {
            get {
                return ResourceManager.GetString("ErrCode_106", resourceCulture);
            }
        }
        
        internal static string ErrCode_107 {
            get {
                return ResourceManager.GetString("ErrCode_107", resourceCulture);
            }
        }
        
        internal static string ErrCode_112 {
            get {
                return ResourceManager.GetString("ErrCode_112", resourceCulture);
            }
        }
        
        internal static string ErrCode_113 {
            get {
                return ResourceManager.GetString("ErrCode_113", resourceCulture);
            }
        }
        
        internal static string ErrCode_16 {
            get {
                return ResourceManager.GetString("ErrCode_16", resourceCulture);
            }
        }
        
        internal static string ErrCode_168 {
            get {
                return ResourceManager.GetString("ErrCode_168", resourceCulture);
            }
        }
        
        internal static string ErrCode_17 {
            get {
                return ResourceManager.GetString("ErrCode_17", resourceCulture);
            }
        }
        
        internal static string ErrCode_18 {
            get {
                return ResourceManager.GetString("ErrCode_18", resourceCulture);
            }
        }
        
        internal static string ErrCode_19 {
            get {
                return ResourceManager.GetString("ErrCode_19", resourceCulture);
            }
        }
        
        internal static string ErrCode_20 {
            get {
                return ResourceManager.GetString("ErrCode_20", resourceCulture);
            }
        }
        
        internal static string ErrCode_21 {
            get {
                return ResourceManager.GetString("ErrCode_21", resourceCulture);
            }
        }
        
        internal static string ErrCode_22 {
            get {
                return ResourceManager.GetString("ErrCode_22", resourceCulture);
            }
        }
        
        internal static string ErrCode_23 {
            get {
                return ResourceManager.GetString("ErrCode_23", resourceCulture);
            }
        }
        
        internal static string ErrCode_24 {
            get {
                return ResourceManager.GetString("ErrCode_24", resourceCulture);
            }
        }
        
        internal static string ErrCode_25 {
            get {
                return ResourceManager.GetString("ErrCode_25", resourceCulture);
            }
        }
        
        internal static string ErrCode_26 {
            get {
                return ResourceManager.GetString("ErrCode_26", resourceCulture);
            }
        }
        
        internal static string ErrCode_32 {
            get {
                return ResourceManager.GetString("ErrCode_32", resourceCulture);
            }
        }
        
        internal static string ErrCode_33 {
            get {
                return ResourceManager.GetString("ErrCode_33", resourceCulture);
            }
        }
        
        internal static string ErrCode_48 {
            get {
                return ResourceManager.GetString("ErrCode_48", resourceCulture);
            }
        }
        
        internal static string ErrCode_64 {
            get {
                return ResourceManager.GetString("ErrCode_64", resourceCulture);
            }
        }
        
        internal static string ErrCode_65 {
            get {
                return ResourceManager.GetString("ErrCode_65", resourceCulture);
            }
        }
        
        internal static string ErrCode_66 {
            get {
                return ResourceManager.GetString("ErrCode_66", resourceCulture);
            }
        }
        
        internal static string ErrCode_67 {
            get {
                return ResourceManager.GetString("ErrCode_67", resourceCulture);
            }
        }
        
        internal static string ErrCode_68 {
            get {
                return ResourceManager.GetString("ErrCode_68", resourceCulture);
            }
        }
        
        internal static string ErrCode_69 {
            get {
                return ResourceManager.GetString("ErrCode_69", resourceCulture);
            }
        }
        
        internal static string ErrCode_80 {
            get {
                return ResourceManager.GetString("ErrCode_80", resourceCulture);
            }
        }
        
        internal static string ErrCode_81 {
            get {
                return ResourceManager.GetString("ErrCode_81", resourceCulture);
            }
        }
        
        internal static string ErrCode_96 {
            get {
                return ResourceManager.GetString("ErrCode_96", resourceCulture);
            }
        }
        
        internal static string ErrCode_97 {
            get {
                return ResourceManager.GetString("ErrCode_97", resourceCulture);
            }
        }
        
        internal static string ErrCode_98 {
            get {
                return ResourceManager.GetString("ErrCode_98", resourceCulture);
            }
        }
        
        internal static string ErrCode_99 {
            get {
                return ResourceManager.GetString("ErrCode_99", resourceCulture);
            }
        }
        
        internal static string ErrCode_Unknown {
            get {
                return ResourceManager.GetString("ErrCode_Unknown", resourceCulture);
            }
        }
        
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        internal static string ErrorIPConflictFmt {
            get {
                return ResourceManager.GetString("ErrorIPConflictFmt", resourceCulture);
            }
        }
        
        internal static string ErrorMACConflictFmt {
            get {
                return ResourceManager.GetString("ErrorMACConflictFmt", resourceCulture);
            }
        }
        
        internal static string ErrorNoConnection {
            get {
                return ResourceManager.GetString("ErrorNoConnection", resourceCulture);
            }
        }
        
        internal static string ErrorSerialConflictFmt {
            get {
                return ResourceManager.GetString("ErrorSerialConflictFmt", resourceCulture);
            }
        }
        
        internal static string ErrorSerialNotMatchFmt {
            get {
                return ResourceManager.GetString("ErrorSerialNotMatchFmt", resourceCulture);
            }
        }
        
        internal static string ErrorUserIdParamNotSpecified {
            get {
                return ResourceManager.GetString("ErrorUserIdParamNotSpecified", resourceCulture);
            }
        }
        
        internal static string ErrorUserNotExists {
            get {
                return ResourceManager.GetString("ErrorUserNotExists", resourceCulture);
            }
        }
        
        internal static string LoggerCaption {
            get {
                return ResourceManager.GetString("LoggerCaption", resourceCulture);
            }
        }
        
        internal static string MsgNotWearingAMask {
            get {
                return ResourceManager.GetString("MsgNotWearingAMask", resourceCulture);
            }
        }
        
        internal static string MsgOverTemeperature {
            get {
                return ResourceManager.GetString("MsgOverTemeperature", resourceCulture);
            }
        }
        
        internal static string MsgWaitForPreviousOperationToComplete {
            get {
                return ResourceManager.GetString("MsgWaitForPreviousOperationToComplete", resourceCulture);
            }
        }
        
        internal static string NoParametersError {
            get {
                return ResourceManager.GetString("NoParametersError", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon notifyIcon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string WriteUsersResultFmt {
            get {
                return ResourceManager.GetString("WriteUsersResultFmt", resourceCulture);
            }
        }
    }
}
