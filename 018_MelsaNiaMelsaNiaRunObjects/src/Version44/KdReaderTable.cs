/*
 * Column names for the reader table, covering identity (id, numRdr), output and input numbers,
 * timings, wait-on-pass, online communication, mode and NFC settings. Two constants carry C# names
 * that differ from their text, ACTYWNY and MULTIPLY_FACTOR. Match on the string values, not the
 * names.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    static class KdReaderTable
    {
        internal const string ID = "id";
        internal const string NUM_RDR = "numRdr";
        /// <summary>
        /// The constant is spelled ACTYWNY, but its column text is aktywny, the same text as
        /// ZonesInputsTable.AKTYWNY.
        /// </summary>
        internal const string ACTYWNY = "aktywny";
        internal const string KOD_ZDARZENIA_UPR = "kod_zdarzenia_upr";
        internal const string NUMER_WYJSCIA_RYGIEL = "numer_wyjscia_rygiel";
        internal const string NUMER_WYJSCIA_ALARM = "numer_wyjscia_alarm";
        internal const string CZAS_RYGLA = "czas_rygla";
        internal const string CZAS_ALARMU = "czas_alarmu";
        internal const string CZAS_NA_ZAMKNIECIE_DRZWI = "czas_na_zamkniecie_drzwi";
        internal const string NUMER_WEJSCIA_KONTAKTRON = "numer_wejscia_kontaktron";
        internal const string NUMER_WEJSCIA_PRZYCISK = "numer_wejscia_przycisk";
        /// <summary>
        /// The four waitOnPass_ columns belong together (En, LogWait, LogNotPass and Time) and are
        /// the only texts here that mix camelCase with an underscore.
        /// </summary>
        internal const string WAITONPASS_EN = "waitOnPass_En";
        internal const string WAITONPASS_LOGWAIT = "waitOnPass_LogWait";
        internal const string WAITONPASS_LOGNOTPASS = "waitOnPass_LogNotPass";
        internal const string WAITONPASS_TIME = "waitOnPass_Time";
        internal const string BEEP_ON_ALARM = "beepOnAlarm";
        internal const string CZAS_NA_ZAMKNIECIE_LOG_DELAY = "czas_na_zamkniecie_log_delay";
        internal const string BEEP_ON_ACCESS_GRANTED = "beepOnAccessGranted";
        /// <summary>
        /// This text extends czas_na_zamkniecie_drzwi with a suffix, so the two are distinct
        /// columns.
        /// </summary>
        internal const string CZAS_NA_ZAMKNIECIE_DRZWI_OTWARCIE_NA_STALE = "czas_na_zamkniecie_drzwi_otwarcie_na_stale";
        internal const string ELEVATOR_RDR = "elevatorRdr";
        internal const string ALARM_AND_LOG_ON_FORCE_DOOR = "alarmAndLogOnForceDoor";
        internal const string CLOSE_RELAY_AFTER_OPEN_OR_CLOSE = "closeRelayAfterOpenOrClose";
        internal const string CLOSE_RELAY_DELAY_TIME = "closeRelayDelayTime";
        internal const string CANCEL_ALARMS_IF_POSSIBLE = "cancelAlarmsIfPossible";
        /// <summary>
        /// Block and unblock each reference their own timezone id column.
        /// </summary>
        internal const string BLOCK_TIMEZONE_ID = "blockTimezoneId";
        internal const string UNBLOCK_TIMEZONE_ID = "unBlockTimezoneId";
        /// <summary>
        /// The three onlineCom columns are enable, request time and what to do after that time.
        /// </summary>
        internal const string ONLINE_COM_ENABLE = "onlineComEnable";
        internal const string ONLINE_COM_REQ_TIME = "onlineComReqTime";
        internal const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "onlineComWhatToDoAfterTime";
        internal const string PIN_ON_OTHER_READER = "pinOnOtherReader";
        /// <summary>
        /// ROZKAZ and ROZKAZ_ID are a column and its _id companion, both in snake_case.
        /// </summary>
        internal const string ROZKAZ = "rozkaz";
        internal const string ROZKAZ_ID = "rozkaz_id";
        internal const string READER_MODE = "readerMode";
        internal const string RCP_DEFAULT_MODE = "rcpDefaultMode";
        internal const string READER_CONNECTED_CURRENT_THRESHOLD = "readerConnectedCurrentThreshold";
        internal const string ACCESS_FOR_ALL_CARDS = "accessForAllCards";
        internal const string BISTABLE_MODE = "bistableMode";
        internal const string OTHER_EVENT_FOR_BUTTON = "otherEventForButton";
        internal const string EVACUATION_INPUT = "evacuationInput";
        internal const string CONFIG_BITS = "configBits";
        /// <summary>
        /// The four NFC columns are active, client id, Android app id and keys; NFC_KEYS names a
        /// column, not key data.
        /// </summary>
        internal const string NFC_ACTIVE = "nfcActive";
        internal const string NFC_CLIENT_ID = "nfcClientId";
        internal const string NFC_ANDROID_APP_ID = "nfcAndroidAppId";
        internal const string NFC_KEYS = "nfcKeys";
        /// <summary>
        /// This is a second column of the same kind as NUMER_WYJSCIA_RYGIEL, told apart only by the
        /// _2 suffix.
        /// </summary>
        internal const string NUMER_WYJSCIA_RYGIEL_2 = "numer_wyjscia_rygiel_2";
        /// <summary>
        /// The constant is MULTIPLY_FACTOR, but its column text is disabledFactor, and any query
        /// built from it addresses disabledFactor.
        /// </summary>
        internal const string MULTIPLY_FACTOR = "disabledFactor";
    }
}
