namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    /// Reader table columns. This class adds a second bolt output and disabledFactor.
    /// </summary>
    internal static class KdReaderTable
    {
        /// <summary>
        /// Row key.
        /// </summary>
        internal const string ID = "id";
        internal const string NUM_RDR = "numRdr";
        /// <summary>
        /// The value is aktywny. Use the string value, not the constant name.
        /// </summary>
        internal const string ACTYWNY = "aktywny";
        internal const string KOD_ZDARZENIA_UPR = "kod_zdarzenia_upr";
        /// <summary>
        /// Bolt and alarm outputs with their times.
        /// </summary>
        internal const string NUMER_WYJSCIA_RYGIEL = "numer_wyjscia_rygiel";
        internal const string NUMER_WYJSCIA_ALARM = "numer_wyjscia_alarm";
        internal const string CZAS_RYGLA = "czas_rygla";
        internal const string CZAS_ALARMU = "czas_alarmu";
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
        /// The four wait-on-pass columns go together.
        /// </summary>
        internal const string WAITONPASS_EN = "waitOnPass_En";
        internal const string WAITONPASS_LOGWAIT = "waitOnPass_LogWait";
        internal const string WAITONPASS_LOGNOTPASS = "waitOnPass_LogNotPass";
        internal const string WAITONPASS_TIME = "waitOnPass_Time";

        /// <summary>
        /// Beep on alarm column.
        /// </summary>
        internal const string BEEP_ON_ALARM = "beepOnAlarm";

        /// <summary>
        /// Log delay for door closing.
        /// </summary>
        internal const string CZAS_NA_ZAMKNIECIE_LOG_DELAY = "czas_na_zamkniecie_log_delay";

        /// <summary>
        /// Beep on access granted column.
        /// </summary>
        internal const string BEEP_ON_ACCESS_GRANTED = "beepOnAccessGranted";

        /// <summary>
        /// Door closing time used with permanent opening.
        /// </summary>
        internal const string CZAS_NA_ZAMKNIECIE_DRZWI_OTWARCIE_NA_STALE = "czas_na_zamkniecie_drzwi_otwarcie_na_stale";

        /// <summary>
        /// Marks an elevator reader.
        /// </summary>
        internal const string ELEVATOR_RDR = "elevatorRdr";

        /// <summary>
        /// Alarm and log on a forced door.
        /// </summary>
        internal const string ALARM_AND_LOG_ON_FORCE_DOOR = "alarmAndLogOnForceDoor";

        /// <summary>
        /// Relay close behaviour.
        /// </summary>
        internal const string CLOSE_RELAY_AFTER_OPEN_OR_CLOSE = "closeRelayAfterOpenOrClose";

        /// <summary>
        /// Delay used with the relay close flag.
        /// </summary>
        internal const string CLOSE_RELAY_DELAY_TIME = "closeRelayDelayTime";

        /// <summary>
        /// Column named cancelAlarmsIfPossible.
        /// </summary>
        internal const string CANCEL_ALARMS_IF_POSSIBLE = "cancelAlarmsIfPossible";

        /// <summary>
        /// Timezone ids that block and unblock the reader.
        /// </summary>
        internal const string BLOCK_TIMEZONE_ID = "blockTimezoneId";
        internal const string UNBLOCK_TIMEZONE_ID = "unBlockTimezoneId";

        /// <summary>
        /// Online communication settings.
        /// </summary>
        internal const string ONLINE_COM_ENABLE = "onlineComEnable";
        internal const string ONLINE_COM_REQ_TIME = "onlineComReqTime";
        internal const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "onlineComWhatToDoAfterTime";

        /// <summary>
        /// PIN entered on another reader.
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
        /// Requested reader mode.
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
        /// NFC ids and keys per reader.
        /// </summary>
        internal const string NFC_CLIENT_ID = "nfcClientId";
        internal const string NFC_ANDROID_APP_ID = "nfcAndroidAppId";
        internal const string NFC_KEYS = "nfcKeys";

        /// <summary>
        /// Rygiel 2 do opluwnienia bramy zebra
        /// </summary>
        internal const string NUMER_WYJSCIA_RYGIEL_2 = "numer_wyjscia_rygiel_2";
        /// <summary>
        /// The stored column is disabledFactor. Code reads it through this constant.
        /// </summary>
        internal const string MULTIPLY_FACTOR = "disabledFactor";
    }
}
