namespace QuadeDor.paradox_run.Properties {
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
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.paradox_run.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обметов ресурса с помощью этого класса ресурса со строгой типизацией.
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
        
        internal static string AreaCmd2 {
            get {
                return ResourceManager.GetString("AreaCmd2", resourceCulture);
            }
        }
        
        internal static string AreaCmd3 {
            get {
                return ResourceManager.GetString("AreaCmd3", resourceCulture);
            }
        }
        
        internal static string AreaCmd4 {
            get {
                return ResourceManager.GetString("AreaCmd4", resourceCulture);
            }
        }
        
        internal static string AreaCmd5 {
            get {
                return ResourceManager.GetString("AreaCmd5", resourceCulture);
            }
        }
        
        internal static string AreaCmd6 {
            get {
                return ResourceManager.GetString("AreaCmd6", resourceCulture);
            }
        }
        
        internal static string CfgReaderFail {
            get {
                return ResourceManager.GetString("CfgReaderFail", resourceCulture);
            }
        }
        
        internal static string CfgReaderStop {
            get {
                return ResourceManager.GetString("CfgReaderStop", resourceCulture);
            }
        }
        
        internal static string CMD_EXECUTING_FMT {
            get {
                return ResourceManager.GetString("CMD_EXECUTING_FMT", resourceCulture);
            }
        }
        
        internal static string CMD_FAIL_FMT {
            get {
                return ResourceManager.GetString("CMD_FAIL_FMT", resourceCulture);
            }
        }
        
        internal static string CMD_SUCCESS_FMT {
            get {
                return ResourceManager.GetString("CMD_SUCCESS_FMT", resourceCulture);
            }
        }
        
        internal static string CmdNotSupported {
            get {
                return ResourceManager.GetString("CmdNotSupported", resourceCulture);
            }
        }
        
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        internal static string EvoDynAdd {
            get {
                return ResourceManager.GetString("EvoDynAdd", resourceCulture);
            }
        }
        
        internal static string EvoDynMod {
            get {
                return ResourceManager.GetString("EvoDynMod", resourceCulture);
            }
        }
        
        internal static string EvoDynRem {
            get {
                return ResourceManager.GetString("EvoDynRem", resourceCulture);
            }
        }
        
        internal static string EvoSprAlAdd {
            get {
                return ResourceManager.GetString("EvoSprAlAdd", resourceCulture);
            }
        }
        
        internal static string EvoSprAlMod {
            get {
                return ResourceManager.GetString("EvoSprAlMod", resourceCulture);
            }
        }
        
        internal static string EvoSprAlRem {
            get {
                return ResourceManager.GetString("EvoSprAlRem", resourceCulture);
            }
        }
        
        internal static string EvoSprAlWritten {
            get {
                return ResourceManager.GetString("EvoSprAlWritten", resourceCulture);
            }
        }
        
        internal static string EvoSprLimitReached {
            get {
                return ResourceManager.GetString("EvoSprLimitReached", resourceCulture);
            }
        }
        
        internal static string EvoSprTzAdd {
            get {
                return ResourceManager.GetString("EvoSprTzAdd", resourceCulture);
            }
        }
        
        internal static string EvoSprTzMod {
            get {
                return ResourceManager.GetString("EvoSprTzMod", resourceCulture);
            }
        }
        
        internal static string EvoSprTzRem {
            get {
                return ResourceManager.GetString("EvoSprTzRem", resourceCulture);
            }
        }
        
        internal static string EvoSprTzWritten {
            get {
                return ResourceManager.GetString("EvoSprTzWritten", resourceCulture);
            }
        }
        
        internal static string EvoSprUserProgressFmt {
            get {
                return ResourceManager.GetString("EvoSprUserProgressFmt", resourceCulture);
            }
        }
        
        internal static string EvoSprUsrCompleted {
            get {
                return ResourceManager.GetString("EvoSprUsrCompleted", resourceCulture);
            }
        }
        
        internal static string JobNameSendCfg {
            get {
                return ResourceManager.GetString("JobNameSendCfg", resourceCulture);
            }
        }
        
        internal static string LoggerCaption {
            get {
                return ResourceManager.GetString("LoggerCaption", resourceCulture);
            }
        }
        
        internal static string MdlTrb000 {
            get {
                return ResourceManager.GetString("MdlTrb000", resourceCulture);
            }
        }
        
        internal static string MdlTrb001 {
            get {
                return ResourceManager.GetString("MdlTrb001", resourceCulture);
            }
        }
        
        internal static string MdlTrb002 {
            get {
                return ResourceManager.GetString("MdlTrb002", resourceCulture);
            }
        }
        
        internal static string MdlTrb003 {
            get {
                return ResourceManager.GetString("MdlTrb003", resourceCulture);
            }
        }
        
        internal static string MdlTrb004 {
            get {
                return ResourceManager.GetString("MdlTrb004", resourceCulture);
            }
        }
        
        internal static string MdlTrb005 {
            get {
                return ResourceManager.GetString("MdlTrb005", resourceCulture);
            }
        }
        
        internal static string MdlTrb006 {
            get {
                return ResourceManager.GetString("MdlTrb006", resourceCulture);
            }
        }
        
        internal static string MdlTrb007 {
            get {
                return ResourceManager.GetString("MdlTrb007", resourceCulture);
            }
        }
        
        internal static string MdlTrb008 {
            get {
                return ResourceManager.GetString("MdlTrb008", resourceCulture);
            }
        }
        
        internal static string MdlTrb256 {
            get {
                return ResourceManager.GetString("MdlTrb256", resourceCulture);
            }
        }
        
        internal static string MdlTrb258 {
            get {
                return ResourceManager.GetString("MdlTrb258", resourceCulture);
            }
        }
        
        internal static string MdlTrb259 {
            get {
                return ResourceManager.GetString("MdlTrb259", resourceCulture);
            }
        }
        
        internal static string MdlTrb260 {
            get {
                return ResourceManager.GetString("MdlTrb260", resourceCulture);
            }
        }
        
        internal static string MdlTrb261 {
            get {
                return ResourceManager.GetString("MdlTrb261", resourceCulture);
            }
        }
        
        internal static string MdlTrb262 {
            get {
                return ResourceManager.GetString("MdlTrb262", resourceCulture);
            }
        }
        
        internal static string MdlTrb263 {
            get {
                return ResourceManager.GetString("MdlTrb263", resourceCulture);
            }
        }
        
        internal static string MdlTrb288 {
            get {
                return ResourceManager.GetString("MdlTrb288", resourceCulture);
            }
        }
        
        internal static string MdlTrb512 {
            get {
                return ResourceManager.GetString("MdlTrb512", resourceCulture);
            }
        }
        
        internal static string MdlTrb513 {
            get {
                return ResourceManager.GetString("MdlTrb513", resourceCulture);
            }
        }
        
        internal static string MdlTrb514 {
            get {
                return ResourceManager.GetString("MdlTrb514", resourceCulture);
            }
        }
        
        internal static string MdlTrb515 {
            get {
                return ResourceManager.GetString("MdlTrb515", resourceCulture);
            }
        }
        
        internal static string MdlTrb516 {
            get {
                return ResourceManager.GetString("MdlTrb516", resourceCulture);
            }
        }
        
        internal static string MdlTrb517 {
            get {
                return ResourceManager.GetString("MdlTrb517", resourceCulture);
            }
        }
        
        internal static string NonRep000 {
            get {
                return ResourceManager.GetString("NonRep000", resourceCulture);
            }
        }
        
        internal static string NonRep001 {
            get {
                return ResourceManager.GetString("NonRep001", resourceCulture);
            }
        }
        
        internal static string NonRep002 {
            get {
                return ResourceManager.GetString("NonRep002", resourceCulture);
            }
        }
        
        internal static string NonRep003 {
            get {
                return ResourceManager.GetString("NonRep003", resourceCulture);
            }
        }
        
        internal static string NonRep004 {
            get {
                return ResourceManager.GetString("NonRep004", resourceCulture);
            }
        }
        
        internal static string NonRep005 {
            get {
                return ResourceManager.GetString("NonRep005", resourceCulture);
            }
        }
        
        internal static string NonRep006 {
            get {
                return ResourceManager.GetString("NonRep006", resourceCulture);
            }
        }
        
        internal static string NonRep007 {
            get {
                return ResourceManager.GetString("NonRep007", resourceCulture);
            }
        }
        
        internal static string NonRep008 {
            get {
                return ResourceManager.GetString("NonRep008", resourceCulture);
            }
        }
        
        internal static string NonRep009 {
            get {
                return ResourceManager.GetString("NonRep009", resourceCulture);
            }
        }
        
        internal static string NonRep010 {
            get {
                return ResourceManager.GetString("NonRep010", resourceCulture);
            }
        }
        
        internal static string NonRep011 {
            get {
                return ResourceManager.GetString("NonRep011", resourceCulture);
            }
        }
        
        internal static string NonRep012 {
            get {
                return ResourceManager.GetString("NonRep012", resourceCulture);
            }
        }
        
        internal static string NonRep013 {
            get {
                return ResourceManager.GetString("NonRep013", resourceCulture);
            }
        }
        
        internal static string NonRep014 {
            get {
                return ResourceManager.GetString("NonRep014", resourceCulture);
            }
        }
        
        internal static string NonRep015 {
            get {
                return ResourceManager.GetString("NonRep015", resourceCulture);
            }
        }
        
        internal static string NonRep016 {
            get {
                return ResourceManager.GetString("NonRep016", resourceCulture);
            }
        }
        
        internal static string NonRep017 {
            get {
                return ResourceManager.GetString("NonRep017", resourceCulture);
            }
        }
        
        internal static string NonRep018 {
            get {
                return ResourceManager.GetString("NonRep018", resourceCulture);
            }
        }
        
        internal static string NonRep019 {
            get {
                return ResourceManager.GetString("NonRep019", resourceCulture);
            }
        }
        
        internal static string NonRep020 {
            get {
                return ResourceManager.GetString("NonRep020", resourceCulture);
            }
        }
        
        internal static string NonRep021 {
            get {
                return ResourceManager.GetString("NonRep021", resourceCulture);
            }
        }
        
        internal static string NonRep022 {
            get {
                return ResourceManager.GetString("NonRep022", resourceCulture);
            }
        }
        
        internal static string NonRep023 {
            get {
                return ResourceManager.GetString("NonRep023", resourceCulture);
            }
        }
        
        internal static string NonRep024 {
            get {
                return ResourceManager.GetString("NonRep024", resourceCulture);
            }
        }
        
        internal static string NonSvd000 {
            get {
                return ResourceManager.GetString("NonSvd000", resourceCulture);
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
        
        internal static string PARADOX_AREA_DISARM {
            get {
                return ResourceManager.GetString("PARADOX_AREA_DISARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_AREA_FORCE_ARM {
            get {
                return ResourceManager.GetString("PARADOX_AREA_FORCE_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_AREA_INSTANT_ARM {
            get {
                return ResourceManager.GetString("PARADOX_AREA_INSTANT_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_AREA_REGULAR_ARM {
            get {
                return ResourceManager.GetString("PARADOX_AREA_REGULAR_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_AREA_STAY_ARM {
            get {
                return ResourceManager.GetString("PARADOX_AREA_STAY_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_DEV_DOOR_LOCK {
            get {
                return ResourceManager.GetString("PARADOX_DEV_DOOR_LOCK", resourceCulture);
            }
        }
        
        internal static string PARADOX_DEV_DOOR_UNLOCK_CUSTOM_TIME {
            get {
                return ResourceManager.GetString("PARADOX_DEV_DOOR_UNLOCK_CUSTOM_TIME", resourceCulture);
            }
        }
        
        internal static string PARADOX_DEV_DOOR_UNLOCK_PRESET_TIME {
            get {
                return ResourceManager.GetString("PARADOX_DEV_DOOR_UNLOCK_PRESET_TIME", resourceCulture);
            }
        }
        
        internal static string PARADOX_DEV_DOOR_UNLOCK_STEADY {
            get {
                return ResourceManager.GetString("PARADOX_DEV_DOOR_UNLOCK_STEADY", resourceCulture);
            }
        }
        
        internal static string PARADOX_DISARM {
            get {
                return ResourceManager.GetString("PARADOX_DISARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_FORCE_ARM {
            get {
                return ResourceManager.GetString("PARADOX_FORCE_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_INSTANT_ARM {
            get {
                return ResourceManager.GetString("PARADOX_INSTANT_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_READ_CFG {
            get {
                return ResourceManager.GetString("PARADOX_READ_CFG", resourceCulture);
            }
        }
        
        internal static string PARADOX_REGULAR_ARM {
            get {
                return ResourceManager.GetString("PARADOX_REGULAR_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_SEND_TIME {
            get {
                return ResourceManager.GetString("PARADOX_SEND_TIME", resourceCulture);
            }
        }
        
        internal static string PARADOX_STAY_ARM {
            get {
                return ResourceManager.GetString("PARADOX_STAY_ARM", resourceCulture);
            }
        }
        
        internal static string PARADOX_ZONE_CLEAR_ALARM_MEM {
            get {
                return ResourceManager.GetString("PARADOX_ZONE_CLEAR_ALARM_MEM", resourceCulture);
            }
        }
        
        internal static string PARADOX_ZONE_CLEAR_BYPASS {
            get {
                return ResourceManager.GetString("PARADOX_ZONE_CLEAR_BYPASS", resourceCulture);
            }
        }
        
        internal static string PARADOX_ZONE_SET_BYPASS {
            get {
                return ResourceManager.GetString("PARADOX_ZONE_SET_BYPASS", resourceCulture);
            }
        }
        
        internal static string PARADOX_MAKE_BUS_DUMP {
            get {
                return ResourceManager.GetString("PARADOX_MAKE_BUS_DUMP", resourceCulture);
            }
        }
        
        internal static string RootCfg0 {
            get {
                return ResourceManager.GetString("RootCfg0", resourceCulture);
            }
        }
        
        internal static string RootCfg1 {
            get {
                return ResourceManager.GetString("RootCfg1", resourceCulture);
            }
        }
        
        internal static string RootCfg2 {
            get {
                return ResourceManager.GetString("RootCfg2", resourceCulture);
            }
        }
        
        internal static string RootCfg3 {
            get {
                return ResourceManager.GetString("RootCfg3", resourceCulture);
            }
        }
        
        internal static string RootCmd2 {
            get {
                return ResourceManager.GetString("RootCmd2", resourceCulture);
            }
        }
        
        internal static string RootCmd3 {
            get {
                return ResourceManager.GetString("RootCmd3", resourceCulture);
            }
        }
        
        internal static string RootCmd4 {
            get {
                return ResourceManager.GetString("RootCmd4", resourceCulture);
            }
        }
        
        internal static string RootCmd5 {
            get {
                return ResourceManager.GetString("RootCmd5", resourceCulture);
            }
        }
        
        internal static string RootCmd6 {
            get {
                return ResourceManager.GetString("RootCmd6", resourceCulture);
            }
        }
        
        internal static string RootComOpened {
            get {
                return ResourceManager.GetString("RootComOpened", resourceCulture);
            }
        }
        
        internal static string RootDynRej {
            get {
                return ResourceManager.GetString("RootDynRej", resourceCulture);
            }
        }
        
        internal static string RootMaster {
            get {
                return ResourceManager.GetString("RootMaster", resourceCulture);
            }
        }
        
        internal static string RootRej0 {
            get {
                return ResourceManager.GetString("RootRej0", resourceCulture);
            }
        }
        
        internal static string RootRej1 {
            get {
                return ResourceManager.GetString("RootRej1", resourceCulture);
            }
        }
        
        internal static string RootRej2 {
            get {
                return ResourceManager.GetString("RootRej2", resourceCulture);
            }
        }
        
        internal static string RootUnkEventFmt {
            get {
                return ResourceManager.GetString("RootUnkEventFmt", resourceCulture);
            }
        }
        
        internal static string RootUserNotFoundFmt {
            get {
                return ResourceManager.GetString("RootUserNotFoundFmt", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_FAIL {
            get {
                return ResourceManager.GetString("SDK_CODE_E_FAIL", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_ACQUIRE_REFUSED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_ACQUIRE_REFUSED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_BAD_PASSWORD {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_BAD_PASSWORD", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_BAD_RESULT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_BAD_RESULT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_BAD_USERNAME {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_BAD_USERNAME", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_COMMAND_TIMEOUT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_COMMAND_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_DATA_LENGTH {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_DATA_LENGTH", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_IPDUMP_ALREADY {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_IPDUMP_ALREADY", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_IPDUMP_CANNOT_SOCK {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_IPDUMP_CANNOT_SOCK", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_IPDUMP_INVALID_TYPE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_IPDUMP_INVALID_TYPE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_IPDUMP_NO_RIGHTS {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_IPDUMP_NO_RIGHTS", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_IPDUMP_TOO_MANY {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_IPDUMP_TOO_MANY", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_NEWARE_IN_USE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_NEWARE_IN_USE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_PACKET_DESTINATION {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_PACKET_DESTINATION", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_PACKET_FORMAT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_PACKET_FORMAT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_PACKET_LENGTH {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_PACKET_LENGTH", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_PACKET_STARTBYTE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_PACKET_STARTBYTE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_PACKET_WRONG_COMMAND {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_PACKET_WRONG_COMMAND", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_USE_CONNECT_EX {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_USE_CONNECT_EX", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_USUPPORTED_ENCRYPTION {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_USUPPORTED_ENCRYPTION", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_IP100_WEB_PAGE_IN_USE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_IP100_WEB_PAGE_IN_USE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_AUTHFAIL_FUTUREUSE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_AUTHFAIL_FUTUREUSE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_AUTHFAIL_PCPSWD {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_AUTHFAIL_PCPSWD", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_AUTHFAIL_PNLID {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_AUTHFAIL_PNLID", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_AUTHFAIL_PNLREPORTING {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_AUTHFAIL_PNLREPORTING", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_AUTHFAIL_USRID {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_AUTHFAIL_USRID", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_CANNOTWRITETORAM {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_CANNOTWRITETORAM", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_CHECKSUM {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_CHECKSUM", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_HASTATUSNOTSUPPORTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_HASTATUSNOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_INVALIDACTION {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_INVALIDACTION", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_INVALIDBUSADDRESS {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_INVALIDBUSADDRESS", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_INVALIDLABELID {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_INVALIDLABELID", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_INVALIDRECEIVERID {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_INVALIDRECEIVERID", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_INVALIDRECORDTYPE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_INVALIDRECORDTYPE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_INVALIDUSERCODELENGTH {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_INVALIDUSERCODELENGTH", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_INVALIDUSERCOUNT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_INVALIDUSERCOUNT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_MULTIBUSNOTSUPPORTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_MULTIBUSNOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_PANELALREADYCONNECTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_PANELALREADYCONNECTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_PANELNOTCONNECTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_PANELNOTCONNECTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_PANELNOTSUPPORTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_PANELNOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_PANELWILLDISCONNECT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_PANELWILLDISCONNECT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_PARTITIONINLOCKOUT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_PARTITIONINLOCKOUT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_PROCESSCMD {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_PROCESSCMD", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_RECORDOUTOFRANGE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_RECORDOUTOFRANGE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_SOFTWAREOVERMODEM {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_SOFTWAREOVERMODEM", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_UPDATEFAILED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_UPDATEFAILED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_WRITEEXCEEDEDBLOCKSIZE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_WRITEEXCEEDEDBLOCKSIZE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID0004_ERROR_WRITEPROTECTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID0004_ERROR_WRITEPROTECTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_ALREADY_CONNECTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_ALREADY_CONNECTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_COMMAND_TIMEOUT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_COMMAND_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_FAILED_TO_CREATE_KEY {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_FAILED_TO_CREATE_KEY", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_FAILED_TO_CRYPT_PACKET {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_FAILED_TO_CRYPT_PACKET", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_BAUD_RATE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_BAUD_RATE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_COM_PORT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_COM_PORT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_COM_TYPE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_COM_TYPE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_COMMAND {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_COMMAND", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_COMMAND_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_COMMAND_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_DATETIME_FORMAT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_DATETIME_FORMAT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_EVENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_EVENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_IP_ADDRESS {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_IP_ADDRESS", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_IP_PASSWORD {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_IP_PASSWORD", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_IP_PORT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_IP_PORT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_PANEL_ID {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_PANEL_ID", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_PANEL_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_PANEL_NOT_CONNECTED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_PANEL_USER_FULL {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_PANEL_USER_FULL", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_PANEL_USER_ID {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_PANEL_USER_ID", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_PANEL_USER_UNASSIGNED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_PANEL_USER_UNASSIGNED", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_SESSION {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_SESSION", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_SITE_ID {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_SITE_ID", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_USER_RIGHTS {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_USER_RIGHTS", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_USERCODE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_USERCODE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_INVALID_XML_FORMAT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_INVALID_XML_FORMAT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_NO_SYSTEM_TROUBLES {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_NO_SYSTEM_TROUBLES", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_PANEL_NOT_FOUND {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_PANEL_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_SESSION_TIMEOUT {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_SESSION_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_SMS_CALLBACK_CONNECTION_FAILURE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_SMS_CALLBACK_CONNECTION_FAILURE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_SMS_CALLBACK_MODEM_FAILURE {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_SMS_CALLBACK_MODEM_FAILURE", resourceCulture);
            }
        }
        
        internal static string SDK_CODE_E_PID002A_TASK_CANCELLED {
            get {
                return ResourceManager.GetString("SDK_CODE_E_PID002A_TASK_CANCELLED", resourceCulture);
            }
        }
        
        internal static string SpcAlm000 {
            get {
                return ResourceManager.GetString("SpcAlm000", resourceCulture);
            }
        }
        
        internal static string SpcAlm001 {
            get {
                return ResourceManager.GetString("SpcAlm001", resourceCulture);
            }
        }
        
        internal static string SpcAlm002 {
            get {
                return ResourceManager.GetString("SpcAlm002", resourceCulture);
            }
        }
        
        internal static string SpcAlm003 {
            get {
                return ResourceManager.GetString("SpcAlm003", resourceCulture);
            }
        }
        
        internal static string SpcAlm004 {
            get {
                return ResourceManager.GetString("SpcAlm004", resourceCulture);
            }
        }
        
        internal static string SpcAlm005 {
            get {
                return ResourceManager.GetString("SpcAlm005", resourceCulture);
            }
        }
        
        internal static string SpcArm000 {
            get {
                return ResourceManager.GetString("SpcArm000", resourceCulture);
            }
        }
        
        internal static string SpcArm001 {
            get {
                return ResourceManager.GetString("SpcArm001", resourceCulture);
            }
        }
        
        internal static string SpcArm002 {
            get {
                return ResourceManager.GetString("SpcArm002", resourceCulture);
            }
        }
        
        internal static string SpcArm003 {
            get {
                return ResourceManager.GetString("SpcArm003", resourceCulture);
            }
        }
        
        internal static string SpcArm004 {
            get {
                return ResourceManager.GetString("SpcArm004", resourceCulture);
            }
        }
        
        internal static string SpcArm005 {
            get {
                return ResourceManager.GetString("SpcArm005", resourceCulture);
            }
        }
        
        internal static string SpcArm006 {
            get {
                return ResourceManager.GetString("SpcArm006", resourceCulture);
            }
        }
        
        internal static string SpcArm007 {
            get {
                return ResourceManager.GetString("SpcArm007", resourceCulture);
            }
        }
        
        internal static string SpcArm008 {
            get {
                return ResourceManager.GetString("SpcArm008", resourceCulture);
            }
        }
        
        internal static string SpcArm009 {
            get {
                return ResourceManager.GetString("SpcArm009", resourceCulture);
            }
        }
        
        internal static string SpcDsm000 {
            get {
                return ResourceManager.GetString("SpcDsm000", resourceCulture);
            }
        }
        
        internal static string SpcDsm001 {
            get {
                return ResourceManager.GetString("SpcDsm001", resourceCulture);
            }
        }
        
        internal static string SpcDsm002 {
            get {
                return ResourceManager.GetString("SpcDsm002", resourceCulture);
            }
        }
        
        internal static string SpcDsm003 {
            get {
                return ResourceManager.GetString("SpcDsm003", resourceCulture);
            }
        }
        
        internal static string SpcDsm004 {
            get {
                return ResourceManager.GetString("SpcDsm004", resourceCulture);
            }
        }
        
        internal static string SpcDsm005 {
            get {
                return ResourceManager.GetString("SpcDsm005", resourceCulture);
            }
        }
        
        internal static string SpcDsm006 {
            get {
                return ResourceManager.GetString("SpcDsm006", resourceCulture);
            }
        }
        
        internal static string SpcDsm007 {
            get {
                return ResourceManager.GetString("SpcDsm007", resourceCulture);
            }
        }
        
        internal static string SpcDsm008 {
            get {
                return ResourceManager.GetString("SpcDsm008", resourceCulture);
            }
        }
        
        internal static string SpcEvt000 {
            get {
                return ResourceManager.GetString("SpcEvt000", resourceCulture);
            }
        }
        
        internal static string SpcEvt001 {
            get {
                return ResourceManager.GetString("SpcEvt001", resourceCulture);
            }
        }
        
        internal static string SpcEvt002 {
            get {
                return ResourceManager.GetString("SpcEvt002", resourceCulture);
            }
        }
        
        internal static string SpcEvt003 {
            get {
                return ResourceManager.GetString("SpcEvt003", resourceCulture);
            }
        }
        
        internal static string SpcEvt004 {
            get {
                return ResourceManager.GetString("SpcEvt004", resourceCulture);
            }
        }
        
        internal static string SpcEvt005 {
            get {
                return ResourceManager.GetString("SpcEvt005", resourceCulture);
            }
        }
        
        internal static string SpcEvt006 {
            get {
                return ResourceManager.GetString("SpcEvt006", resourceCulture);
            }
        }
        
        internal static string SpcEvt007 {
            get {
                return ResourceManager.GetString("SpcEvt007", resourceCulture);
            }
        }
        
        internal static string SpcTmp000 {
            get {
                return ResourceManager.GetString("SpcTmp000", resourceCulture);
            }
        }
        
        internal static string StateReadFail {
            get {
                return ResourceManager.GetString("StateReadFail", resourceCulture);
            }
        }
        
        internal static string Status1000 {
            get {
                return ResourceManager.GetString("Status1000", resourceCulture);
            }
        }
        
        internal static string Status1001 {
            get {
                return ResourceManager.GetString("Status1001", resourceCulture);
            }
        }
        
        internal static string Status1002 {
            get {
                return ResourceManager.GetString("Status1002", resourceCulture);
            }
        }
        
        internal static string Status1003 {
            get {
                return ResourceManager.GetString("Status1003", resourceCulture);
            }
        }
        
        internal static string Status1004 {
            get {
                return ResourceManager.GetString("Status1004", resourceCulture);
            }
        }
        
        internal static string Status1005 {
            get {
                return ResourceManager.GetString("Status1005", resourceCulture);
            }
        }
        
        internal static string Status1006 {
            get {
                return ResourceManager.GetString("Status1006", resourceCulture);
            }
        }
        
        internal static string Status1007 {
            get {
                return ResourceManager.GetString("Status1007", resourceCulture);
            }
        }
        
        internal static string Status2000 {
            get {
                return ResourceManager.GetString("Status2000", resourceCulture);
            }
        }
        
        internal static string Status2001 {
            get {
                return ResourceManager.GetString("Status2001", resourceCulture);
            }
        }
        
        internal static string Status2002 {
            get {
                return ResourceManager.GetString("Status2002", resourceCulture);
            }
        }
        
        internal static string Status2003 {
            get {
                return ResourceManager.GetString("Status2003", resourceCulture);
            }
        }
        
        internal static string Status2004 {
            get {
                return ResourceManager.GetString("Status2004", resourceCulture);
            }
        }
        
        internal static string Status2005 {
            get {
                return ResourceManager.GetString("Status2005", resourceCulture);
            }
        }
        
        internal static string Status2006 {
            get {
                return ResourceManager.GetString("Status2006", resourceCulture);
            }
        }
        
        internal static string Status2007 {
            get {
                return ResourceManager.GetString("Status2007", resourceCulture);
            }
        }
        
        internal static string Status3000 {
            get {
                return ResourceManager.GetString("Status3000", resourceCulture);
            }
        }
        
        internal static string Status3001 {
            get {
                return ResourceManager.GetString("Status3001", resourceCulture);
            }
        }
        
        internal static string Status3002 {
            get {
                return ResourceManager.GetString("Status3002", resourceCulture);
            }
        }
        
        internal static string Status3003 {
            get {
                return ResourceManager.GetString("Status3003", resourceCulture);
            }
        }
        
        internal static string Status3004 {
            get {
                return ResourceManager.GetString("Status3004", resourceCulture);
            }
        }
        
        internal static string Status3005 {
            get {
                return ResourceManager.GetString("Status3005", resourceCulture);
            }
        }
        
        internal static string Status3006 {
            get {
                return ResourceManager.GetString("Status3006", resourceCulture);
            }
        }
        
        internal static string Status3007 {
            get {
                return ResourceManager.GetString("Status3007", resourceCulture);
            }
        }
        
        internal static string TransportCritical {
            get {
                return ResourceManager.GetString("TransportCritical", resourceCulture);
            }
        }
        
        internal static string TransportDeviceNotRespoding {
            get {
                return ResourceManager.GetString("TransportDeviceNotRespoding", resourceCulture);
            }
        }
        
        internal static string TransportUnable {
            get {
                return ResourceManager.GetString("TransportUnable", resourceCulture);
            }
        }
        
        internal static string TrbEvt000 {
            get {
                return ResourceManager.GetString("TrbEvt000", resourceCulture);
            }
        }
        
        internal static string TrbEvt001 {
            get {
                return ResourceManager.GetString("TrbEvt001", resourceCulture);
            }
        }
        
        internal static string TrbEvt002 {
            get {
                return ResourceManager.GetString("TrbEvt002", resourceCulture);
            }
        }
        
        internal static string TrbEvt003 {
            get {
                return ResourceManager.GetString("TrbEvt003", resourceCulture);
            }
        }
        
        internal static string TrbEvt004 {
            get {
                return ResourceManager.GetString("TrbEvt004", resourceCulture);
            }
        }
        
        internal static string TrbEvt005 {
            get {
                return ResourceManager.GetString("TrbEvt005", resourceCulture);
            }
        }
        
        internal static string TrbEvt006 {
            get {
                return ResourceManager.GetString("TrbEvt006", resourceCulture);
            }
        }
        
        internal static string TrbEvt007 {
            get {
                return ResourceManager.GetString("TrbEvt007", resourceCulture);
            }
        }
        
        internal static string TreeManualRestrict {
            get {
                return ResourceManager.GetString("TreeManualRestrict", resourceCulture);
            }
        }
        
        internal static string ZoneCmd0 {
            get {
                return ResourceManager.GetString("ZoneCmd0", resourceCulture);
            }
        }
        
        internal static string ZoneCmd1 {
            get {
                return ResourceManager.GetString("ZoneCmd1", resourceCulture);
            }
        }
        
        internal static string ZoneCmd2 {
            get {
                return ResourceManager.GetString("ZoneCmd2", resourceCulture);
            }
        }
    }
}
