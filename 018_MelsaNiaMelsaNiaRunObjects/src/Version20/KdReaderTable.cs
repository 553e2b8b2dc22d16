/*
 * Holds the reader table's field names as string constants. They are grouped as base reader
 * fields, waitOnPass and beep options, relay and alarm handling, and the block, online
 * communication and PIN fields under the last comment. Case and spelling of several values differ
 * from their constant names, so always refer to the constants.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    /// <summary>
    /// Pola w bazie danych dotyczące czytników.
    /// </summary>
    internal static class KdReaderTable
    {
        /// <summary>
        /// The same numRdr string is KdVirtualReaderTable.NUM_RDR, so both tables share the reader
        /// number field name.
        /// </summary>
        public const string NUM_RDR = "numRdr";
        /// <summary>
        /// The constant name ACTYWNY does not match its value, aktywny. Only the value names the
        /// field.
        /// </summary>
        public const string ACTYWNY = "aktywny";
        public const string KOD_ZDARZENIA_UPR = "kod_zdarzenia_upr";
        public const string NUMER_WYJSCIA_RYGIEL = "numer_wyjscia_rygiel";
        public const string NUMER_WYJSCIA_ALARM = "numer_wyjscia_alarm";
        public const string CZAS_RYGLA = "czas_rygla";
        public const string CZAS_ALARMU = "czas_alarmu";
        public const string CZAS_NA_ZAMKNIECIE_DRZWI = "czas_na_zamkniecie_drzwi";
        public const string NUMER_WEJSCIA_KONTAKTRON = "numer_wejscia_kontaktron";
        public const string NUMER_WEJSCIA_PRZYCISK = "numer_wejscia_przycisk";
        
        /// <summary>
        /// The four waitOnPass_ values mix an underscore with camel-case suffixes (En, LogWait,
        /// LogNotPass, Time). Keep that case exactly.
        /// </summary>
        public const string WAITONPASS_EN = "waitOnPass_En";
        public const string WAITONPASS_LOGWAIT = "waitOnPass_LogWait";
        public const string WAITONPASS_LOGNOTPASS = "waitOnPass_LogNotPass";
        public const string WAITONPASS_TIME = "waitOnPass_Time";
        public const string BEEP_ON_ALARM = "beepOnAlarm";
        public const string CZAS_NA_ZAMKNIECIE_LOG_DELAY = "czas_na_zamkniecie_log_delay";
        public const string BEEP_ON_ACCESS_GRANTED = "beepOnAccessGranted";
        public const string CZAS_NA_ZAMKNIECIE_DRZWI_OTWARCIE_NA_STALE = "czas_na_zamkniecie_drzwi_otwarcie_na_stale";
        public const string ELEVATOR_RDR = "elevatorRdr";
        
        //dodane dla nowej wersji oprogramowania web sewera
        public const string ALARM_AND_LOG_ON_FORCE_DOOR = "alarmAndLogOnForceDoor";
        public const string CLOSE_RELAY_AFTER_OPEN_OR_CLOSE = "closeRelayAfterOpenOrClose";
        public const string CLOSE_RELAY_DELAY_TIME = "closeRelayDelayTime";
        public const string CANCEL_ALARMS_IF_POSSIBLE = "cancelAlarmsIfPossible";

        //dodane dla nowej wersji 3.11.18
        public const string BLOCK_TIMEZONE_ID = "blockTimezoneId";
        /// <summary>
        /// unBlockTimezoneId and blockTimezoneId both start in lower case, unlike the TimezoneId
        /// fields of the Axx tables.
        /// </summary>
        public const string UNBLOCK_TIMEZONE_ID = "unBlockTimezoneId";
        public const string ONLINE_COM_ENABLE = "onlineComEnable";
        public const string ONLINE_COM_REQ_TIME = "onlineComReqTime";
        public const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "onlineComWhatToDoAfterTime";
        public const string PIN_ON_OTHER_READER = "pinOnOtherReader";
    }
}
