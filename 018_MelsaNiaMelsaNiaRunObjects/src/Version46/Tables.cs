/*
 * Gathers the field names and numeric codes this version uses for readers, virtual readers, zones
 * and sensors. Static classes of const strings supply the field names, small const sets supply
 * numeric request and device codes, and an enum gives reader states. Code matches the quoted text
 * of each string constant, not its identifier, and the two differ in places. Because they are
 * const, the values are copied into calling code at compile time, so a caller only sees a change
 * after it is recompiled.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    /// <summary>
    /// Four field-name strings kept together so the front and rear, source and destination keys are
    /// spelled in one place.
    /// </summary>
    internal static class KoneCommonFields
    {
        internal const string allowedSourceFront = "allowedSourceFront";
        internal const string allowedSourceRear = "allowedSourceRear";
        internal const string allowedDestinationFront = "allowedDestinationFront";
        internal const string allowedDestinationRear = "allowedDestinationRear";
    };
    /// <summary>
    /// Field names for one reader's settings. The identifier ACTYWNY holds the text "aktywny", so
    /// search stored data by the quoted text and not by the identifier.
    /// </summary>
    internal static class KdReaderTable
    {
        internal const string ID = "id";
        internal const string NUM_RDR = "numRdr";
        internal const string ACTYWNY = "aktywny";
        internal const string KOD_ZDARZENIA_UPR = "kod_zdarzenia_upr";
        internal const string NUMER_WYJSCIA_RYGIEL = "numer_wyjscia_rygiel";
        internal const string NUMER_WYJSCIA_ALARM = "numer_wyjscia_alarm";
        internal const string CZAS_RYGLA = "czas_rygla";
        internal const string CZAS_ALARMU = "czas_alarmu";
        internal const string CZAS_NA_ZAMKNIECIE_DRZWI = "czas_na_zamkniecie_drzwi";
        internal const string NUMER_WEJSCIA_KONTAKTRON = "numer_wejscia_kontaktron";
        internal const string NUMER_WEJSCIA_PRZYCISK = "numer_wejscia_przycisk";
        internal const string WAITONPASS_EN = "waitOnPass_En";
        internal const string WAITONPASS_LOGWAIT = "waitOnPass_LogWait";
        internal const string WAITONPASS_LOGNOTPASS = "waitOnPass_LogNotPass";
        internal const string WAITONPASS_TIME = "waitOnPass_Time";
        internal const string BEEP_ON_ALARM = "beepOnAlarm";
        internal const string CZAS_NA_ZAMKNIECIE_LOG_DELAY = "czas_na_zamkniecie_log_delay";
        internal const string BEEP_ON_ACCESS_GRANTED = "beepOnAccessGranted";
        internal const string CZAS_NA_ZAMKNIECIE_DRZWI_OTWARCIE_NA_STALE = "czas_na_zamkniecie_drzwi_otwarcie_na_stale";
        internal const string ELEVATOR_RDR = "elevatorRdr";
        internal const string ALARM_AND_LOG_ON_FORCE_DOOR = "alarmAndLogOnForceDoor";
        internal const string CLOSE_RELAY_AFTER_OPEN_OR_CLOSE = "closeRelayAfterOpenOrClose";
        internal const string CLOSE_RELAY_DELAY_TIME = "closeRelayDelayTime";
        internal const string CANCEL_ALARMS_IF_POSSIBLE = "cancelAlarmsIfPossible";
        internal const string BLOCK_TIMEZONE_ID = "blockTimezoneId";
        internal const string UNBLOCK_TIMEZONE_ID = "unBlockTimezoneId";
        internal const string ONLINE_COM_ENABLE = "onlineComEnable";
        internal const string ONLINE_COM_REQ_TIME = "onlineComReqTime";
        internal const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "onlineComWhatToDoAfterTime";
        internal const string PIN_ON_OTHER_READER = "pinOnOtherReader";
        /// <summary>
        /// ROZKAZ and ROZKAZ_ID are separate keys: "rozkaz" and "rozkaz_id" name two fields, not
        /// one.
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
        internal const string NFC_ACTIVE = "nfcActive";
        internal const string NFC_CLIENT_ID = "nfcClientId";
        internal const string NFC_ANDROID_APP_ID = "nfcAndroidAppId";
        internal const string NFC_KEYS = "nfcKeys";
        internal const string NUMER_WYJSCIA_RYGIEL_2 = "numer_wyjscia_rygiel_2";
        /// <summary>
        /// The identifier is MULTIPLY_FACTOR but the text is "disabledFactor". Anything matched
        /// through this constant uses "disabledFactor".
        /// </summary>
        internal const string MULTIPLY_FACTOR = "disabledFactor";
        internal const string SSWIN_ALARM_TIME = "sswinAlarmTime";

    };
    /// <summary>
    /// The readerNumber, virtualReader and floor texts are the same as those in Reader2CopTable, so
    /// code reading these keys can share one spelling for the three tables.
    /// </summary>
    internal static class Reader2DopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string dopSourceSideId = "dopSourceSideId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
        internal const string autoSendRcgifFrame = "autoSendRcgifFrame";

    };
    internal static class Reader2CopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string elevatorId = "elevatorId";
        internal const string groupId = "groupId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";

    };
    internal static class Reader2CallTypeTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string virtualReader = "virtualReader";
        internal const string callType = "callType";
        internal const string callTypeBypass = "callTypeBypass";
    };
    /// <summary>
    /// NUM_RDR has the same text, "numRdr", as KdReaderTable.NUM_RDR. NUM_VIRTUAL_RDR adds a
    /// second, separate number key next to it.
    /// </summary>
    internal static class KdVirtualReaderTable
    {
        internal const string NUM_RDR = "numRdr";
        internal const string NUM_VIRTUAL_RDR = "numVirtualRdr";
        internal const string NUM_OUT = "numOut";
        internal const string TIME_OUT = "timeOut";
        internal const string COMMAND_RDR = "commandRdr";
        internal const string COMMAND_RDR_ID = "commandRdrId";
        internal const string IOX_INPUT_NUMBER = "ioxInputNumber";
    };
    /// <summary>
    /// Int codes 1 and 2. No code here is named for 0, so a value of 0 matches neither Card nor
    /// AccessCode.
    /// </summary>
    internal static class PositiveAccessRequestTypes
    {
        internal const int Card = 1;
        internal const int AccessCode = 2;
    };
    /// <summary>
    /// Unlike the int positive set above, these are uint codes. Values 4 to 19 have no name.
    /// SecondFactorDoNotMatch is 0xffffffff, which equals uint.MaxValue (4294967295); cast
    /// unchecked to int it becomes -1.
    /// </summary>
    internal static class NegativeAccessRequestTypes
    {
        internal const uint Zero = 0;
        internal const uint SuspeciousBehavior = 1;
        internal const uint RepeatedRequestCancelled = 2;
        internal const uint AccessDeniedNoPin = 3;
        internal const uint AccessCodeNotAllowed= 20;
        internal const uint SecondFactorDoNotMatch = 0xffffffff;
    };
    /// <summary>
    /// States run from 0 to 18 with no gaps. Because LINK_LOST is 0, default(ReaderState) and any
    /// zeroed field read as LINK_LOST.
    /// </summary>
    internal enum ReaderState
    {
        LINK_LOST = 0,
        LINK_SET = 1,
        ALARM = 2,
        RELAY_UNLOCK = 3,
        DOOR_OPEN = 4,
        EXIT_BUTTON = 5,
        DOOR_HOLD = 6,
        DOOR_CRACKED = 7,
        DOOR_LOCKED = 8,
        SLUICE_LOCKED = 9,
        READER_TAMPER = 10,
        EMERGENCY_BUTTON = 11,
        UNLOCKED_TO_LONG = 12,
        ZONE_ARMED = 13,
        DURESS = 14,
        DOOR_TAMPER = 15,
        DOOR_FAULT = 16,
        ACCESS_DENIED = 17,
        ACCESS_GRANTED = 18
    };
    /// <summary>
    /// ZONE_NAME_MAX_LENGTH is an int limit kept next to the field names. It is 64, half the 128
    /// that the input and output classes below use for their names.
    /// </summary>
    internal static class ZonesTable
    {
        internal const string ID = "id";
        internal const string NAZWA = "nazwa";
        internal const int ZONE_NAME_MAX_LENGTH = 64;
    }
    /// <summary>
    /// NUMER_WEJSCIA holds the camel-case text "numerWejscia", while the keys around it use
    /// underscores, so copy each key exactly.
    /// </summary>
    internal static class ZonesInputsTable
    {
        internal const string ID = "id";
        internal const string ID_STREFY = "id_strefy";
        internal const string ID_URZADZENIA = "id_urzadzenia";
        internal const string NUMER_WEJSCIA = "numerWejscia";
        internal const string AKTYWNY = "aktywny";
        internal const string NAZWA = "nazwa";
        internal const int NAME_MAX_LENGTH = 128;
    }
    /// <summary>
    /// ID_OUT ("id_out") and NUMER_WYJSCIA ("numerWyjscia") are distinct texts, so they name two
    /// fields and are not aliases of one.
    /// </summary>
    internal static class ZonesOutputsTable
    {
        internal const string ID = "id";
        internal const string ID_STREFY = "id_strefy";
        internal const string ID_DEV = "id_dev";
        internal const string ID_OUT = "id_out";
        internal const string TIME_SEC = "time_sec";
        internal const string TYP = "typ";
        internal const string NAZWA = "nazwa";
        internal const string NUMER_WYJSCIA = "numerWyjscia";
        internal const int NAME_MAX_LENGTH = 128;
    }
    /// <summary>
    /// Naming is mixed: NUMER_WEJ and KONF_WEJ hold camel-case texts ("numerWej", "konfWej"), while
    /// ENTRY_DELAY and EXIT_DELAY keep underscores.
    /// </summary>
    internal static class SensorsNasTable
    {
        internal const string ID = "id";
        internal const string NUMER_WEJ = "numerWej";
        internal const string KONF_WEJ = "konfWej";
        internal const string BLOCK_RDR_BITS = "blockRdrBits";
        internal const string ACTION = "action";
        internal const string ENTRY_DELAY = "entry_delay";
        internal const string EXIT_DELAY = "exit_delay";
        internal const string SENSITIVITY = "sensitivity";
    }
    /// <summary>
    /// READER and NOT_USED are both 0, so a stored 0 matches either constant. A switch cannot list
    /// both as case labels, because duplicate case values do not compile.
    /// </summary>
    internal static class RsDevType
    {
        internal const int READER = 0;
        internal const int IOX16 = 1;
        internal const int OSDP = 2;
        internal const int FACE = 3;
        internal const int NOT_USED = 0;
    }
    /// <summary>
    /// The markers are the strings "1" and "2", so they compare as text. They never equal the
    /// integers 1 and 2.
    /// </summary>
    internal static class PicVersion
    {
        internal const string SYVOLOR = "1";
        internal const string EWE4 = "2";
    }
}
