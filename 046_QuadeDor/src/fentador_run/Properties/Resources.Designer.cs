namespace QuadeDor.fentador_run.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // класс с помощью такого средства, как ResGen или Visual Studio.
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
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuadeDor.fentador_run.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string _SYS_C_TEST_FAILED {
            get {
                return ResourceManager.GetString("_SYS_C_TEST_FAILED", resourceCulture);
            }
        }
        
        internal static string _SYS_C_TEST_OK {
            get {
                return ResourceManager.GetString("_SYS_C_TEST_OK", resourceCulture);
            }
        }
        
        internal static string _SYS_CFG_SUCCESS {
            get {
                return ResourceManager.GetString("_SYS_CFG_SUCCESS", resourceCulture);
            }
        }
        
        internal static string _SYS_CORE_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("_SYS_CORE_CONNECTION_ERROR", resourceCulture);
            }
        }
        
        internal static string _SYS_ERROR_CAPTION {
            get {
                return ResourceManager.GetString("_SYS_ERROR_CAPTION", resourceCulture);
            }
        }
        
        internal static string _SYS_FAILED {
            get {
                return ResourceManager.GetString("_SYS_FAILED", resourceCulture);
            }
        }
        
        internal static string _SYS_GROUP {
            get {
                return ResourceManager.GetString("_SYS_GROUP", resourceCulture);
            }
        }
        
        internal static string _SYS_INFO_EVENT_GALAXY_ENGINEER {
            get {
                return ResourceManager.GetString("_SYS_INFO_EVENT_GALAXY_ENGINEER", resourceCulture);
            }
        }
        
        internal static string _SYS_INFO_EVENT_GALAXY_MANAGER {
            get {
                return ResourceManager.GetString("_SYS_INFO_EVENT_GALAXY_MANAGER", resourceCulture);
            }
        }
        
        internal static string _SYS_INFO_EVENT_GALAXY_NUMBER1_FMT {
            get {
                return ResourceManager.GetString("_SYS_INFO_EVENT_GALAXY_NUMBER1_FMT", resourceCulture);
            }
        }
        
        internal static string _SYS_INFO_EVENT_GALAXY_NUMBER2_FMT {
            get {
                return ResourceManager.GetString("_SYS_INFO_EVENT_GALAXY_NUMBER2_FMT", resourceCulture);
            }
        }
        
        internal static string _SYS_INFO_USER_WRITE1_FMT {
            get {
                return ResourceManager.GetString("_SYS_INFO_USER_WRITE1_FMT", resourceCulture);
            }
        }
        
        internal static string _SYS_INFO_USER_WRITE2_FMT {
            get {
                return ResourceManager.GetString("_SYS_INFO_USER_WRITE2_FMT", resourceCulture);
            }
        }
        
        internal static string _SYS_INFO_USER_WRITTEN {
            get {
                return ResourceManager.GetString("_SYS_INFO_USER_WRITTEN", resourceCulture);
            }
        }
        
        internal static string _SYS_LOGGER_CAPTION {
            get {
                return ResourceManager.GetString("_SYS_LOGGER_CAPTION", resourceCulture);
            }
        }
        
        internal static string _SYS_NO_PARAMETERS_ERROR {
            get {
                return ResourceManager.GetString("_SYS_NO_PARAMETERS_ERROR", resourceCulture);
            }
        }
        
        internal static string _SYS_OUTPUT_ACTION_REJECT {
            get {
                return ResourceManager.GetString("_SYS_OUTPUT_ACTION_REJECT", resourceCulture);
            }
        }
        
        internal static string _SYS_OUTPUT_OFF_BY_TIMER {
            get {
                return ResourceManager.GetString("_SYS_OUTPUT_OFF_BY_TIMER", resourceCulture);
            }
        }
        
        internal static string _SYS_SUCCESS {
            get {
                return ResourceManager.GetString("_SYS_SUCCESS", resourceCulture);
            }
        }
        
        internal static string _SYS_TCP_WRONG_PARAMS {
            get {
                return ResourceManager.GetString("_SYS_TCP_WRONG_PARAMS", resourceCulture);
            }
        }
        
        internal static string _SYS_USER_DYN_OP_ADD_FMT {
            get {
                return ResourceManager.GetString("_SYS_USER_DYN_OP_ADD_FMT", resourceCulture);
            }
        }
        
        internal static string _SYS_USER_DYN_OP_CHANGE_FMT {
            get {
                return ResourceManager.GetString("_SYS_USER_DYN_OP_CHANGE_FMT", resourceCulture);
            }
        }
        
        internal static string _SYS_USER_DYN_OP_LIMIT_REACHED {
            get {
                return ResourceManager.GetString("_SYS_USER_DYN_OP_LIMIT_REACHED", resourceCulture);
            }
        }
        
        internal static string _SYS_USER_DYN_OP_REMOVE_FMT {
            get {
                return ResourceManager.GetString("_SYS_USER_DYN_OP_REMOVE_FMT", resourceCulture);
            }
        }
        
        internal static string AC_EX_INFO_0 {
            get {
                return ResourceManager.GetString("AC_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_2 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_3 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_4 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_5 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_6 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string AR_EX_INFO_7 {
            get {
                return ResourceManager.GetString("AR_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_1 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_2 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_3 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_4 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_5 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_6 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string AT_EX_INFO_7 {
            get {
                return ResourceManager.GetString("AT_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_10 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_10", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_11 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_11", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_12 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_12", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_13 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_13", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_14 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_14", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_15 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_15", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_16 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_16", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_17 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_17", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_18 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_18", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_19 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_19", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_2 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_20 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_20", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_21 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_21", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_22 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_22", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_3 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_4 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_5 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_6 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_7 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_8 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_8", resourceCulture);
            }
        }
        
        internal static string BA_EX_INFO_9 {
            get {
                return ResourceManager.GetString("BA_EX_INFO_9", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_2 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_3 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_4 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_5 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_6 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string BB_EX_INFO_7 {
            get {
                return ResourceManager.GetString("BB_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string BC_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BC_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BC_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BC_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BJ_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BJ_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BJ_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BJ_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BJ_EX_INFO_2 {
            get {
                return ResourceManager.GetString("BJ_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string BJ_EX_INFO_3 {
            get {
                return ResourceManager.GetString("BJ_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_10 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_10", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_11 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_11", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_12 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_12", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_13 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_13", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_14 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_14", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_15 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_15", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_16 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_16", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_17 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_17", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_18 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_18", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_19 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_19", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_2 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_20 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_20", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_21 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_21", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_22 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_22", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_3 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_4 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_5 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_6 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_7 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_8 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_8", resourceCulture);
            }
        }
        
        internal static string BR_EX_INFO_9 {
            get {
                return ResourceManager.GetString("BR_EX_INFO_9", resourceCulture);
            }
        }
        
        internal static string BT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BT_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BT_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BT_EX_INFO_2 {
            get {
                return ResourceManager.GetString("BT_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string BT_EX_INFO_3 {
            get {
                return ResourceManager.GetString("BT_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string BT_EX_INFO_4 {
            get {
                return ResourceManager.GetString("BT_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string BU_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BU_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BU_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BU_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BU_EX_INFO_2 {
            get {
                return ResourceManager.GetString("BU_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string BU_EX_INFO_3 {
            get {
                return ResourceManager.GetString("BU_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string BU_EX_INFO_4 {
            get {
                return ResourceManager.GetString("BU_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string BU_EX_INFO_5 {
            get {
                return ResourceManager.GetString("BU_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string BU_EX_INFO_6 {
            get {
                return ResourceManager.GetString("BU_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string BV_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BV_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_0 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_1 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_10 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_10", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_11 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_11", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_12 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_12", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_13 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_13", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_14 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_14", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_15 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_15", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_16 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_16", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_17 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_17", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_18 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_18", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_19 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_19", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_2 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_20 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_20", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_21 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_21", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_22 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_22", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_23 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_23", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_24 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_24", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_25 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_25", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_26 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_26", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_27 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_27", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_28 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_28", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_29 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_29", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_3 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_30 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_30", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_31 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_31", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_32 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_32", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_33 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_33", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_34 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_34", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_35 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_35", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_36 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_36", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_37 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_37", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_38 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_38", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_39 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_39", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_4 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_40 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_40", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_41 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_41", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_42 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_42", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_43 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_43", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_44 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_44", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_5 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_6 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_7 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_8 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_8", resourceCulture);
            }
        }
        
        internal static string BX_EX_INFO_9 {
            get {
                return ResourceManager.GetString("BX_EX_INFO_9", resourceCulture);
            }
        }
        
        internal static string CA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CE_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CE_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CE_EX_INFO_1 {
            get {
                return ResourceManager.GetString("CE_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string CG_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CG_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CG_EX_INFO_1 {
            get {
                return ResourceManager.GetString("CG_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string CG_EX_INFO_2 {
            get {
                return ResourceManager.GetString("CG_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string CI_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CI_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CJ_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CJ_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CL_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CL_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CL_EX_INFO_1 {
            get {
                return ResourceManager.GetString("CL_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string CL_EX_INFO_2 {
            get {
                return ResourceManager.GetString("CL_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string CL_EX_INFO_3 {
            get {
                return ResourceManager.GetString("CL_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string CP_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CP_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string CT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("CT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string DD_EX_INFO_0 {
            get {
                return ResourceManager.GetString("DD_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string DF_EX_INFO_0 {
            get {
                return ResourceManager.GetString("DF_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string DF_EX_INFO_1 {
            get {
                return ResourceManager.GetString("DF_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string DG_EX_INFO_0 {
            get {
                return ResourceManager.GetString("DG_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string DG_EX_INFO_1 {
            get {
                return ResourceManager.GetString("DG_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string DG_EX_INFO_2 {
            get {
                return ResourceManager.GetString("DG_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string DK_EX_INFO_0 {
            get {
                return ResourceManager.GetString("DK_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string DK_EX_INFO_1 {
            get {
                return ResourceManager.GetString("DK_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string DK_EX_INFO_2 {
            get {
                return ResourceManager.GetString("DK_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string DT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("DT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string ET_EX_INFO_0 {
            get {
                return ResourceManager.GetString("ET_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("FA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FA_EX_INFO_1 {
            get {
                return ResourceManager.GetString("FA_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string FB_EX_INFO_0 {
            get {
                return ResourceManager.GetString("FB_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FB_EX_INFO_1 {
            get {
                return ResourceManager.GetString("FB_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string FJ_EX_INFO_0 {
            get {
                return ResourceManager.GetString("FJ_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FJ_EX_INFO_1 {
            get {
                return ResourceManager.GetString("FJ_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string FR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("FR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("FR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string FT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("FT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FT_EX_INFO_1 {
            get {
                return ResourceManager.GetString("FT_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string FU_EX_INFO_0 {
            get {
                return ResourceManager.GetString("FU_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FX_EX_INFO_0 {
            get {
                return ResourceManager.GetString("FX_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string FX_EX_INFO_1 {
            get {
                return ResourceManager.GetString("FX_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string HA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("HA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string HA_EX_INFO_1 {
            get {
                return ResourceManager.GetString("HA_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string HA_EX_INFO_2 {
            get {
                return ResourceManager.GetString("HA_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string HA_EX_INFO_3 {
            get {
                return ResourceManager.GetString("HA_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string HB_EX_INFO_0 {
            get {
                return ResourceManager.GetString("HB_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string HB_EX_INFO_1 {
            get {
                return ResourceManager.GetString("HB_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string HJ_EX_INFO_0 {
            get {
                return ResourceManager.GetString("HJ_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string HJ_EX_INFO_1 {
            get {
                return ResourceManager.GetString("HJ_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string HR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("HR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string HR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("HR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string HR_EX_INFO_2 {
            get {
                return ResourceManager.GetString("HR_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string HT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("HT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string HT_EX_INFO_1 {
            get {
                return ResourceManager.GetString("HT_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string HU_EX_INFO_0 {
            get {
                return ResourceManager.GetString("HU_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string JA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("JA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string JA_EX_INFO_1 {
            get {
                return ResourceManager.GetString("JA_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string JL_EX_INFO_0 {
            get {
                return ResourceManager.GetString("JL_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string JT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("JT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string LB_EX_INFO_0 {
            get {
                return ResourceManager.GetString("LB_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string LE_EX_INFO_0 {
            get {
                return ResourceManager.GetString("LE_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string LF_EX_INFO_0 {
            get {
                return ResourceManager.GetString("LF_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string LR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("LR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string LR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("LR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string LT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("LT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string LT_EX_INFO_1 {
            get {
                return ResourceManager.GetString("LT_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string LX_EX_INFO_0 {
            get {
                return ResourceManager.GetString("LX_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string MA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("MA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string MR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("MR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon notifyIcon {
            get {
                object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string OG_EX_INFO_0 {
            get {
                return ResourceManager.GetString("OG_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string OG_EX_INFO_1 {
            get {
                return ResourceManager.GetString("OG_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string OK_EX_INFO_0 {
            get {
                return ResourceManager.GetString("OK_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string OP_EX_INFO_0 {
            get {
                return ResourceManager.GetString("OP_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string OP_EX_INFO_1 {
            get {
                return ResourceManager.GetString("OP_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string OP_EX_INFO_2 {
            get {
                return ResourceManager.GetString("OP_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_2 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_3 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_4 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_5 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_6 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_7 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string OR_EX_INFO_8 {
            get {
                return ResourceManager.GetString("OR_EX_INFO_8", resourceCulture);
            }
        }
        
        internal static string PA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("PA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string PA_EX_INFO_1 {
            get {
                return ResourceManager.GetString("PA_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string PB_EX_INFO_0 {
            get {
                return ResourceManager.GetString("PB_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string PB_EX_INFO_1 {
            get {
                return ResourceManager.GetString("PB_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string PJ_EX_INFO_0 {
            get {
                return ResourceManager.GetString("PJ_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string PJ_EX_INFO_1 {
            get {
                return ResourceManager.GetString("PJ_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string PR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("PR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string PR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("PR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string PT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("PT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string PT_EX_INFO_1 {
            get {
                return ResourceManager.GetString("PT_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string PU_EX_INFO_0 {
            get {
                return ResourceManager.GetString("PU_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string RC_EX_INFO_0 {
            get {
                return ResourceManager.GetString("RC_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string RC_EX_INFO_1 {
            get {
                return ResourceManager.GetString("RC_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string RC_EX_INFO_2 {
            get {
                return ResourceManager.GetString("RC_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string RC_EX_INFO_3 {
            get {
                return ResourceManager.GetString("RC_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string RC_EX_INFO_4 {
            get {
                return ResourceManager.GetString("RC_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string RC_EX_INFO_5 {
            get {
                return ResourceManager.GetString("RC_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string RD_EX_INFO_0 {
            get {
                return ResourceManager.GetString("RD_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string RO_EX_INFO_0 {
            get {
                return ResourceManager.GetString("RO_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string RO_EX_INFO_1 {
            get {
                return ResourceManager.GetString("RO_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string RO_EX_INFO_2 {
            get {
                return ResourceManager.GetString("RO_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string RO_EX_INFO_3 {
            get {
                return ResourceManager.GetString("RO_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string RO_EX_INFO_4 {
            get {
                return ResourceManager.GetString("RO_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string RO_EX_INFO_5 {
            get {
                return ResourceManager.GetString("RO_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string RP_EX_INFO_0 {
            get {
                return ResourceManager.GetString("RP_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string RR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("RR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string RS_EX_INFO_0 {
            get {
                return ResourceManager.GetString("RS_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string RS_EX_INFO_1 {
            get {
                return ResourceManager.GetString("RS_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string RX_EX_INFO_0 {
            get {
                return ResourceManager.GetString("RX_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_0 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_1 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_10 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_10", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_11 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_11", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_12 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_12", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_13 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_13", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_14 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_14", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_15 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_15", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_2 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_3 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_4 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_5 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_6 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_7 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_8 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_8", resourceCulture);
            }
        }
        
        internal static string TA_EX_INFO_9 {
            get {
                return ResourceManager.GetString("TA_EX_INFO_9", resourceCulture);
            }
        }
        
        internal static string TE_EX_INFO_0 {
            get {
                return ResourceManager.GetString("TE_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_10 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_10", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_11 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_11", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_12 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_12", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_13 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_13", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_14 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_14", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_15 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_15", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_2 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_3 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_4 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_5 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_6 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_6", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_7 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_7", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_8 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_8", resourceCulture);
            }
        }
        
        internal static string TR_EX_INFO_9 {
            get {
                return ResourceManager.GetString("TR_EX_INFO_9", resourceCulture);
            }
        }
        
        internal static string TS_EX_INFO_0 {
            get {
                return ResourceManager.GetString("TS_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string TS_EX_INFO_1 {
            get {
                return ResourceManager.GetString("TS_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string XH_EX_INFO_0 {
            get {
                return ResourceManager.GetString("XH_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string XQ_EX_INFO_0 {
            get {
                return ResourceManager.GetString("XQ_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string XR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("XR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string XT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("XT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string YC_EX_INFO_0 {
            get {
                return ResourceManager.GetString("YC_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string YK_EX_INFO_0 {
            get {
                return ResourceManager.GetString("YK_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string YR_EX_INFO_0 {
            get {
                return ResourceManager.GetString("YR_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string YR_EX_INFO_1 {
            get {
                return ResourceManager.GetString("YR_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string YR_EX_INFO_2 {
            get {
                return ResourceManager.GetString("YR_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string YR_EX_INFO_3 {
            get {
                return ResourceManager.GetString("YR_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string YR_EX_INFO_4 {
            get {
                return ResourceManager.GetString("YR_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string YR_EX_INFO_5 {
            get {
                return ResourceManager.GetString("YR_EX_INFO_5", resourceCulture);
            }
        }
        
        internal static string YT_EX_INFO_0 {
            get {
                return ResourceManager.GetString("YT_EX_INFO_0", resourceCulture);
            }
        }
        
        internal static string YT_EX_INFO_1 {
            get {
                return ResourceManager.GetString("YT_EX_INFO_1", resourceCulture);
            }
        }
        
        internal static string YT_EX_INFO_2 {
            get {
                return ResourceManager.GetString("YT_EX_INFO_2", resourceCulture);
            }
        }
        
        internal static string YT_EX_INFO_3 {
            get {
                return ResourceManager.GetString("YT_EX_INFO_3", resourceCulture);
            }
        }
        
        internal static string YT_EX_INFO_4 {
            get {
                return ResourceManager.GetString("YT_EX_INFO_4", resourceCulture);
            }
        }
        
        internal static string YT_EX_INFO_5 {
            get {
                return ResourceManager.GetString("YT_EX_INFO_5", resourceCulture);
            }
        }
    }
}
