namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    /// <summary>
    /// Column names of the reader table. These configure lock, alarm, door and extra reader
    /// behaviour per reader.
    /// </summary>
    internal static class KdReaderTable
    {
        /// <summary>
        /// Row key. numRdr is a separate reader number column.
        /// </summary>
        internal const string ID = "id";
        internal const string NUM_RDR = "numRdr";
        /// <summary>
        /// The constant name is spelled differently from its value. Use the string value as shown.
        /// </summary>
        internal const string ACTYWNY = "aktywny";
        internal const string KOD_ZDARZENIA_UPR = "kod_zdarzenia_upr";
        /// <summary>
        /// Output numbers for the bolt and the alarm. czas_rygla and czas_alarmu hold their times.
        /// </summary>
        internal const string NUMER_WYJSCIA_RYGIEL = "numer_wyjscia_rygiel";
        internal const string NUMER_WYJSCIA_ALARM = "numer_wyjscia_alarm";
        internal const string CZAS_RYGLA = "czas_rygla";
        internal const string CZAS_ALARMU = "czas_alarmu";
        /// <summary>
        /// Time allowed to close the door. The delayed log and permanent-open variants are separate
        /// columns.
        /// </summary>
        internal const string CZAS_NA_ZAMKNIECIE_DRZWI = "czas_na_zamkniecie_drzwi";

        /// <summary>
        /// proszę trzymać się konwencji że wejścia czytnikowe (te dedykowane pod czytnik) mają typ -1
        /// </summary>
        internal const string NUMER_WEJSCIA_KONTAKTRON = "numer_wejscia_kontaktron";
        /// <summary>
        /// proszę trzymać się konwencji że wejścia czytnikowe (te dedykowane pod czytnik) mają typ -1
        /// </summary>
        internal const string NUMER_WEJSCIA_PRZYCISK = "numer_wejscia_przycisk";

        /// <summary>
        /// Wait-on-pass group: an enable flag, two logging flags and a time. These four columns go
        /// together.
        /// </summary>
        internal const string WAITONPASS_EN = "waitOnPass_En";
        internal const string WAITONPASS_LOGWAIT = "waitOnPass_LogWait";
        internal const string WAITONPASS_LOGNOTPASS = "waitOnPass_LogNotPass";
        internal const string WAITONPASS_TIME = "waitOnPass_Time";

        /// <summary>
        /// Whether the reader beeps on alarm. beepOnAccessGranted is the matching column for
        /// granted access.
        /// </summary>
        internal const string BEEP_ON_ALARM = "beepOnAlarm";

        /// <summary>
        /// Log delay that goes with the door closing time.
        /// </summary>
        internal const string CZAS_NA_ZAMKNIECIE_LOG_DELAY = "czas_na_zamkniecie_log_delay";

        internal const string BEEP_ON_ACCESS_GRANTED = "beepOnAccessGranted";

        /// <summary>
        /// Door closing time used with permanent opening.
        /// </summary>
        internal const string CZAS_NA_ZAMKNIECIE_DRZWI_OTWARCIE_NA_STALE = "czas_na_zamkniecie_drzwi_otwarcie_na_stale";

        /// <summary>
        /// Marks the reader as an elevator reader.
        /// </summary>
        internal const string ELEVATOR_RDR = "elevatorRdr";

        /// <summary>
        /// Whether a forced door raises an alarm and a log entry.
        /// </summary>
        internal const string ALARM_AND_LOG_ON_FORCE_DOOR = "alarmAndLogOnForceDoor";

        /// <summary>
        /// Relay close behaviour. closeRelayDelayTime gives its delay.
        /// </summary>
        internal const string CLOSE_RELAY_AFTER_OPEN_OR_CLOSE = "closeRelayAfterOpenOrClose";

        /// <summary>
        /// Delay paired with closeRelayAfterOpenOrClose.
        /// </summary>
        internal const string CLOSE_RELAY_DELAY_TIME = "closeRelayDelayTime";

        /// <summary>
        /// Column named cancelAlarmsIfPossible.
        /// </summary>
        internal const string CANCEL_ALARMS_IF_POSSIBLE = "cancelAlarmsIfPossible";

        /// <summary>
        /// Timezone ids that block and unblock the reader. Note the capital B in the unblock
        /// column.
        /// </summary>
        internal const string BLOCK_TIMEZONE_ID = "blockTimezoneId";
        internal const string UNBLOCK_TIMEZONE_ID = "unBlockTimezoneId";

        /// <summary>
        /// Online communication group: an enable flag, a request time and the action taken after
        /// that time.
        /// </summary>
        internal const string ONLINE_COM_ENABLE = "onlineComEnable";
        internal const string ONLINE_COM_REQ_TIME = "onlineComReqTime";
        internal const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "onlineComWhatToDoAfterTime";

        /// <summary>
        /// Whether the PIN is entered on another reader.
        /// </summary>
        internal const string PIN_ON_OTHER_READER = "pinOnOtherReader";

        /// <summary>
        /// "zszywacz" to stary nazwa na makro, wszedzie bedę nazywał to makro, chodzi o to ze w "rozkaz" jest nazwa "zszywacza"
        /// </summary>
        internal const string ROZKAZ = "rozkaz";
        /// <summary>
        /// to makro jakie ma zostac urzyte ZAMIAST tego co przyszlo w "rozkaz"
        /// </summary>
        internal const string ROZKAZ_ID = "rozkaz_id";

        /// <summary>
        /// Requested reader mode. rcpDefaultMode records the mode actually set on the converter.
        /// </summary>
        internal const string READER_MODE = "readerMode";

        /// <summary>
        /// niezależny parametr od readerMode który pokazuje tryb jaki REALNIE ustawił się na konwerterze, 0 - JUNG / 1 - HONI
        /// </summary>
        internal const string RCP_DEFAULT_MODE = "rcpDefaultMode";

        /// <summary>
        /// Próg, poniżej którego raportujemy alarmy na czytniku, domyślna wartość 3250 mV
        /// </summary>
        internal const string READER_CONNECTED_CURRENT_THRESHOLD = "readerConnectedCurrentThreshold";

        /// <summary>
        /// 0 - uprawienia dopuszczone przez operatora, 1 - każda karta ma dostęp
        /// </summary>
        internal const string ACCESS_FOR_ALL_CARDS = "accessForAllCards";

        /// <summary>
        /// 0 - standardowy, 1 - bistabilny
        /// </summary>
        internal const string BISTABLE_MODE = "bistableMode";

        /// <summary>
        /// Dla 0 oryginalny kod zdarzenia, dla 1 wykonaj akcje jej inputu (1 a obecnie 0 jest analogiczna)
        /// </summary>
        internal const string OTHER_EVENT_FOR_BUTTON = "otherEventForButton";

        /// <summary>
        /// To wejście nie jest obsługiwane przez sterownik! Ta flaga służy pomocą aplikacji i jest inrepretowana tylko tam!
        /// </summary>
        internal const string EVACUATION_INPUT = "evacuationInput";
        /// <summary>
        /// Column of configuration bits.
        /// </summary>
        internal const string CONFIG_BITS = "configBits";

        // zdefiniowane w ramach port mapowania obsługi czytnika NFC
        internal const string NFC_ACTIVE = "nfcActive";
        /// <summary>
        /// NFC client and Android app ids and keys, stored per reader.
        /// </summary>
        internal const string NFC_CLIENT_ID = "nfcClientId";
        internal const string NFC_ANDROID_APP_ID = "nfcAndroidAppId";
        internal const string NFC_KEYS = "nfcKeys";
    }
}
