/*
 * Holds string keys for settings, grouped by the dotted prefix of each value: ucc, tamper, gpio
 * and auth_param. As const fields, they let code share one spelling of each key instead of
 * repeating literals.
 */
namespace QuadeDor
{
    internal static class SettingsRalsalio
    {
        internal const string UCC_CHECK_ACCESS_SCHEDULE = "ucc.check_access_schedule";

        /// <summary>
        /// Tamper keys: one state key, four action keys and an alarm interval key.
        /// </summary>
        internal const string TAMPER_STATE = "tamper.state";
        internal const string TAMPER_ACTION_ERASE_SECURITY_DATA = "tamper.action_erase_security_data";
        internal const string TAMPER_ACTION_ERASE_BIOMETRICS = "tamper.action_erase_biometrics";
        internal const string TAMPER_ACTION_AUTH_IDEN = "tamper.action_auth_iden";
        internal const string TAMPER_ACTION_PLAY_MMI = "tamper.action_play_mmi";
        internal const string TAMPER_ALARM_INTERVAL = "tamper.alarm_interval";

        /// <summary>
        /// Gpio keys start with a mode, the gpi table entries 0 and 1, and gpi duration and active
        /// level.
        /// </summary>
        internal const string GPIO_FUNC_MODE = "gpio.func_mode";
        internal const string GPIO_GPI_TABLE_GPI_0 = "gpio.gpi_table_gpi_0";
        internal const string GPIO_GPI_TABLE_GPI_1 = "gpio.gpi_table_gpi_1";
        internal const string GPIO_GPI_DURATION = "gpio.gpi_duration";
        internal const string GPIO_GPI_ACTIVE_LEVEL = "gpio.gpi_active_level";
        /// <summary>
        /// Duration keys spell the index as gpo_0, while default-state keys spell it gpo0.
        /// </summary>
        internal const string GPIO_GPO_0_DURATION = "gpio.gpo_0_duration";
        internal const string GPIO_GPO_1_DURATION = "gpio.gpo_1_duration";
        internal const string GPIO_GPO0_DEFAULT_STATE = "gpio.gpo0_default_state";
        internal const string GPIO_GPO1_DEFAULT_STATE = "gpio.gpo1_default_state";
        /// <summary>
        /// The sdac keys cover unlock and held-open durations, the rte and push-button modes, and
        /// the rte egress timeout.
        /// </summary>
        internal const string GPIO_SDAC_DOOR_UNLOCK_DUR = "gpio.sdac_door_unlock_dur";
        internal const string GPIO_SDAC_MAX_DOOR_HELD_OPEN_DUR = "gpio.sdac_max_door_held_open_dur";
        internal const string GPIO_SDAC_RTE_MODE = "gpio.sdac_rte_mode";
        internal const string GPIO_SDAC_PUSH_BTN_MODE = "gpio.sdac_push_btn_mode";
        internal const string GPIO_SDAC_RTE_EGRESS_TIMEOUT = "gpio.sdac_rte_egress_timeout";
        internal const string GPIO_TOM_MODE = "gpio.tom_mode";
        internal const string GPIO_TOM_DURATION = "gpio.tom_duration";

        /// <summary>
        /// Each name is its value upper-cased with the dot turned into an underscore, as in
        /// ucc.check_expiry_date to UCC_CHECK_EXPIRY_DATE.
        /// </summary>
        internal const string UCC_CHECK_EXPIRY_DATE = "ucc.check_expiry_date";
        internal const string UCC_ENABLE_TIMED_ANTI_PASSBACK = "ucc.enable_timed_anti_passback";
        internal const string AUTH_PARAM_TIMED_ANTI_PASSBACK_SAME_USER_TIMEOUT = "auth_param.timed_anti_passback_same_user_timeout";
    }
}
