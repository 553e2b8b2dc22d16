/*
 * Reader parameter keys as string constants, each beginning with an underscore. Values switch
 * between snake_case and camelCase from entry to entry, and several differ from their constant
 * names. The key text therefore cannot be derived from a constant's name and must be read from the
 * value itself.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class ReaderParams
    {
        internal const string ACTIVE = "_active";
        /// <summary>
        /// OUTPUT and OUTPUT2 are separate keys (_output and _output2), and neither is a prefix
        /// match the code relies on here.
        /// </summary>
        internal const string OUTPUT = "_output";
        internal const string ALARM_OUTPUT = "_alarm_output";
        internal const string OUTPUT_TIME = "_output_time";
        internal const string ALARM_OUTPUT_TIME = "_alarm_output_time";
        internal const string HOLD_TIME = "_hold_time";
        internal const string INPUT = "_input";
        internal const string BUTTON = "_button";
        internal const string ACC_IN_EVENT = "_acc_in_event";
        internal const string ENABLE_PASS_WAIT = "_enable_pass_wait";
        internal const string WAIT_FOR_PASS = "_wait_for_pass";
        internal const string ACCESS_WITHOUT_PASS = "_access_without_pass";
        /// <summary>
        /// The camelCase value _beepOnAlarm sits next to snake_case keys such as _delay_for_log, so
        /// keep each value exactly as written when copying it.
        /// </summary>
        internal const string BEEP_ON_ALARM = "_beepOnAlarm";
        internal const string DELAY_FOR_LOG = "_delay_for_log";
        internal const string BEEP_ON_ACCESS_GRANTED = "_beepOnAccessGranted";
        internal const string HOLD_TIME_WHEN_UNLOCKED = "_hold_time_when_unlocked";
        internal const string ALARM_AND_LOG_ON_FORCE_DOOR = "_alarmAndLogOnForceDoor";
        /// <summary>
        /// SECOND_FACTOR holds _pin and SECOND_FACTOR_READER holds _pinOnOtherReader, so look these
        /// keys up by value.
        /// </summary>
        internal const string SECOND_FACTOR = "_pin";
        internal const string SECOND_FACTOR_READER = "_pinOnOtherReader";
        internal const string CLOSE_RELAY_AFTER_OPEN_OR_CLOSE = "_closeRelayAfterOpenOrClose";
        internal const string CLOSE_RELAY_DELAY_TIME = "_closeRelayDelayTime";
        internal const string CANCEL_ALARMS_IF_POSSIBLE = "_cancelAlarmsIfPossible";
        /// <summary>
        /// _blockTimezoneId and _unBlockTimezoneId differ in the casing of B as well as in the un
        /// prefix.
        /// </summary>
        internal const string BLOCK_TIMEZONE_ID = "_blockTimezoneId";
        internal const string UNBLOCK_TIMEZONE_ID = "_unBlockTimezoneId";
        internal const string IGNORE_LINK_LOST = "_ignore_link_lost";
        internal const string ONLINE_COM_ENABLE = "_onlineComEnable";
        internal const string ONLINE_COM_REQ_TIME = "_onlineComReqTime";
        internal const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "_onlineComWhatToDoAfterTime";
        /// <summary>
        /// The value is _supress_cards exactly as spelled here, and editing it changes which key is
        /// read.
        /// </summary>
        internal const string SUPRESS_CARDS = "_supress_cards";
        internal const string USE_4RS = "_use_4rs";
        internal const string SUSP_BEHAVIOR_TIME = "_susp_behavior_time";
        /// <summary>
        /// The value _arm_zone does not match the constant name READER_MODE.
        /// </summary>
        internal const string READER_MODE = "_arm_zone";
        /// <summary>
        /// The three Kone-related reader keys are snake_case, unlike the camelCase keys that follow
        /// them.
        /// </summary>
        internal const string DOP_COP_ID = "_dop_cop_id";
        internal const string DOP_COP_TYPE = "_dop_cop_type";
        internal const string KONE_TYPE = "_kone_type";
        internal const string READER_CONNECTED_CURRENT_THRESHOLD = "_readerConnectedCurrentThreshold";
        internal const string ACCESS_ALLOWED_FOR_ALL_CARDS = "_accessAllowedForAllCards";
        internal const string OTHER_EVENT_FOR_BUTTON = "_otherEventForButton";
        internal const string EVACUATION_INPUT = "_evacuationInput";
        internal const string RED_OFF_AT_STANDBY = "_redOffAtStandby";
        internal const string RED_ON_ACCESS_DENIED = "_redOnAccessDenied";

        internal const string GREEN_AT_STANDBY = "_greenAtStandby";
        internal const string LED_OFF_IF_RELAY_OPEN = "_ledOffIfRelayOpen";
        internal const string RED_CONSTANTLY_ON_IF_ARMED = "_redConstantlyOnIfArmed";
        internal const string GREEN_BLINKING_WAITING_PIN = "_greenBlinkingWaitingPin";
        /// <summary>
        /// The NFC settings are six camelCase keys sharing the _nfc prefix.
        /// </summary>
        internal const string NFC_ACTIVE = "_nfcActive";
        internal const string NFC_CLIENT_ID = "_nfcClientId";
        internal const string NFC_READER_ID = "_nfcReaderId";
        internal const string NFC_REQUIRE_UNLOCKED_DEVICE = "_nfcRequireUnlockedDevice";
        internal const string NFC_MODE = "_nfcMode";
        internal const string NFC_KEY = "_nfcKey";

        /// <summary>
        /// _FwVersion keeps an upper-case F and V, so it must be matched with that exact casing.
        /// </summary>
        internal const string FW_VERSION = "_FwVersion";
        internal const string MARKER = "_marker";
        internal const string READ_CSN = "_readCsn";
        internal const string DELEGATE_ONLY_ALLOWED = "_delegateOnlyAllowed";
        /// <summary>
        /// _isTNAReader also keeps upper-case letters inside the value.
        /// </summary>
        internal const string IS_TNA_READER = "_isTNAReader";
        internal const string OUTPUT2 = "_output2";

        internal const string MULTIPLY_FACTOR = "_multiplyFactor";
        /// <summary>
        /// The PIN lock settings are a count key, a time key and a permanent key, all in
        /// snake_case.
        /// </summary>
        internal const string PIN_LOCK_COUNT = "_pin_lock_count";
        internal const string PIN_LOCK_TIME = "_pin_lock_time";
        internal const string PIN_LOCK_PERMANENT = "_pin_lock_permanent";

        internal const string ALARM_TIME_IAS = "_alarm_time_ias";

        /// <summary>
        /// _revert_reader_tamper_logic is snake_case, while the optic tamper key further down is
        /// camelCase.
        /// </summary>
        internal const string REVERT_READER_TAMPER_LOGIC = "_revert_reader_tamper_logic";

        /// <summary>
        /// The BLE keys are camelCase: one name key and two RSSI keys labelled T1 and T2.
        /// </summary>
        internal const string BLE_NAME_EN = "_bleNameEn";
        internal const string BLE_RSSI_T1 = "_bleRssiT1";
        internal const string BLE_RSSI_T2 = "_bleRssiT2";

        /// <summary>
        /// _opticTamperTriggerLevel is camelCase and ends the list.
        /// </summary>
        internal const string OPTIC_TAMPER_TRIGGER_LEVEL = "_opticTamperTriggerLevel";
    }
}
