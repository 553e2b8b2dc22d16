/*
 * Declares, for the Version47 namespace, the field names and codes used by log, reader,
 * device-parameter, controller-group, card, access-level, schedule, timezone, holiday, access-mask
 * and zone data. Most members are const strings, and their quoted text is the key that matching
 * code has to use. The rest are small numeric code sets and two enums. Many classes repeat a
 * Version46 class of the same name with identical members, but KdReaderTable gains three keys and
 * ReaderState loses two members.
 */
using System;
using MelsaNia.MelsaNiaRun.Objects.Version46;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    /// <summary>
    /// Field names for log entries. The identifiers IAS_ZONE_ID and IAS_INPUT_ID hold the texts
    /// "strefa_sswin_id" and "czujka_sswin_id", so trace these fields by the quoted text.
    /// </summary>
    internal static class KdLogsTable
    {
        internal const string ID = "id";
        internal const string CZAS = "czas";
        internal const string KOD_ZDARZENIA = "kod_zdarzenia";
        internal const string SOURCE = "source";
        internal const string ADRES_CZYTNIKA = "adres_czytnika";
        internal const string PREFIX = "prefix";
        internal const string NUMER = "numer";
        internal const string CARD_BITS = "card_bits";
        internal const string CENTRALKA_ID = "centralka_id";
        internal const string CZYTNIK_ID = "czytnik_id";
        internal const string SESS_ID = "sess_id";
        internal const string IAS_ZONE_ID = "strefa_sswin_id";
        internal const string IAS_INPUT_ID = "czujka_sswin_id";

        /// <summary>
        /// DANE1 and DANE2 are separate from D1, D2 and D3 below. These are five distinct keys, and
        /// none of them is an alias of another.
        /// </summary>
        internal const string DANE1 = "dane1";
        internal const string DANE2 = "dane2";

        internal const string WYKONAJ_AKCJE_DLA_GLOBALNEGO_ANTIPASSBACK = "wykonaj_akcje_dla_globalnego_antipassback";
        internal const string OSOBA_ID = "osoba_id";
        internal const string D1 = "d1";
        internal const string D2 = "d2";
        internal const string D3 = "d3";
        internal const string FILE_NAME = "fileName";
    }

    /// <summary>
    /// Contains every key of the Version46 KdReaderTable with identical text, plus the three BLE
    /// keys at the end.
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
        /// MULTIPLY_FACTOR still holds the text "disabledFactor", as in the Version46 table.
        /// </summary>
        internal const string MULTIPLY_FACTOR = "disabledFactor";
        internal const string SSWIN_ALARM_TIME = "sswinAlarmTime";
        /// <summary>
        /// These three keys exist only in this namespace's reader table. BLE_RSSI_T1 and
        /// BLE_RSSI_T2 differ only in their final digit.
        /// </summary>
        internal const string BLE_NAME_EN = "bleNameEn";
        internal const string BLE_RSSI_T1 = "bleRssiT1";
        internal const string BLE_RSSI_T2 = "bleRssiT2";

    };

    /// <summary>
    /// Device-level parameter keys. Every identifier equals its quoted text, so nameof(member) and
    /// the member's value give the same string.
    /// </summary>
    internal static class DevInfoConfigParams
    {
        internal const string devName = "devName";
        internal const string devSN = "devSN";
        internal const string devFwVersion = "devFwVersion";
        internal const string devFwCompDate = "devFwCompDate";
        internal const string devAppVersion = "devAppVersion";
        internal const string devAppCompDate = "devAppCompDate";

        /// <summary>
        /// Each rdrs group has five keys (Bits, NumStartBit, NumLenBit, PrxStartBit and PrxLenBit)
        /// ending in the group number. Groups 1 and 2 are here, and groups 3 to 5 come later, after
        /// firstRunAfterUpdate.
        /// </summary>
        internal const string rdrsBitsConf1 = "rdrsBitsConf1";
        internal const string rdrsNumStartBitConf1 = "rdrsNumStartBitConf1";
        internal const string rdrsNumLenBitConf1 = "rdrsNumLenBitConf1";
        internal const string rdrsPrxStartBitConf1 = "rdrsPrxStartBitConf1";
        internal const string rdrsPrxLenBitConf1 = "rdrsPrxLenBitConf1";

        internal const string rdrsBitsConf2 = "rdrsBitsConf2";
        internal const string rdrsNumStartBitConf2 = "rdrsNumStartBitConf2";
        internal const string rdrsNumLenBitConf2 = "rdrsNumLenBitConf2";
        internal const string rdrsPrxStartBitConf2 = "rdrsPrxStartBitConf2";
        internal const string rdrsPrxLenBitConf2 = "rdrsPrxLenBitConf2";

        internal const string tempEnv = "tempEnv";
        internal const string tempCpu = "tempCpu";

        /// <summary>
        /// Ports are listed from P4 down to P1, each with a DevType key and a DevAdrMask key. The
        /// order does not affect any value.
        /// </summary>
        internal const string ext_P4_DevType = "ext_P4_DevType";
        internal const string ext_P4_DevAdrMask = "ext_P4_DevAdrMask";

        internal const string ext_P3_DevType = "ext_P3_DevType";
        internal const string ext_P3_DevAdrMask = "ext_P3_DevAdrMask";

        internal const string ext_P2_DevType = "ext_P2_DevType";
        internal const string ext_P2_DevAdrMask = "ext_P2_DevAdrMask";

        internal const string ext_P1_DevType = "ext_P1_DevType";
        internal const string ext_P1_DevAdrMask = "ext_P1_DevAdrMask";

        internal const string devStartsCnt = "devStartsCnt";
        internal const string dbgLevel = "dbgLevel";

        internal const string devIP = "devIP";
        internal const string devGateway = "devGateway";
        internal const string devMask = "devMask";
        internal const string devDhcp = "devDhcp";

        internal const string devAlarmOnNoServerCommTime = "devAlarmOnNoServerCommTime";
        internal const string devAlarmOnNoServerCommRel = "devAlarmOnNoServerCommRel";
        internal const string devAlarmOnSpecialInputRelayNum = "devAlarmOnSpecialInputRelayNum";
        internal const string devAlarmOnSpecialInputRelayTime = "devAlarmOnSpecialInputRelayTime";
        internal const string timeWaitOnCardAfterLicensePlate = "timeWaitOnCardAfterLicensePlate";

        internal const string devCardFormat = "devCardFormat";

        // OSDP
        internal const string osdpBaudrate = "osdpBaudrate";
        internal const string osdpTimeout = "osdpTimeout";
        internal const string osdpKey1 = "osdpKey1";
        internal const string osdpKey2 = "osdpKey2";

        internal const string tcpIpAdr1 = "tcpIpAdr1";
        internal const string tcpPort1 = "tcpPort1";
        internal const string accessVariant = "accessVariant";

        internal const string maxLogsInStemLogsTable = "maxLogsInStemLogsTable";

        /// <summary>
        /// All four path keys start with the anprPath prefix, so a prefix search finds every one of
        /// them.
        /// </summary>
        internal const string anprPathMainLocation = "anprPathMainLocation";
        internal const string anprPathPlatesImg = "anprPathPlatesImg";
        internal const string anprPathPlatesIntegration = "anprPathPlatesIntegration";
        internal const string anprPathConfigXmlLocation = "anprPathConfigXmlLocation";

        internal const string outputStateAfterRestart = "outputStateAfterRestart";
        internal const string campicsPatchToStorage = "campicsPatchToStorage";

        internal const string pathTempPicStorage = "pathTempPicStorage";

        // MODEM
        internal const string gsmModemNumber = "gsmModemNumber";
        /// <summary>
        /// Counting gsmModemNumber above, seven keys share the gsmModem prefix.
        /// </summary>
        internal const string gsmModemSimStatus = "gsmModemSimStatus";
        internal const string gsmModemFW = "gsmModemFW";
        internal const string gsmModemIMEI = "gsmModemIMEI";
        internal const string gsmModemSignalStrength = "gsmModemSignalStrength";
        internal const string gsmModemError = "gsmModemError";
        internal const string gsmModemOperator = "gsmModemOperator";

        internal const string lastUpdateUniqueId = "lastUpdateUniqueId";
        internal const string devMACeth0 = "devMACeth0";

        internal const string firstRunAfterUpdate = "firstRunAfterUpdate";
        /// <summary>
        /// Groups 3 to 5 continue the Conf1 and Conf2 pattern, with all five keys of a group ending
        /// in that group's number.
        /// </summary>
        internal const string rdrsBitsConf3 = "rdrsBitsConf3";
        internal const string rdrsNumStartBitConf3 = "rdrsNumStartBitConf3";
        internal const string rdrsNumLenBitConf3 = "rdrsNumLenBitConf3";
        internal const string rdrsPrxStartBitConf3 = "rdrsPrxStartBitConf3";
        internal const string rdrsPrxLenBitConf3 = "rdrsPrxLenBitConf3";

        internal const string rdrsBitsConf4 = "rdrsBitsConf4";
        internal const string rdrsNumStartBitConf4 = "rdrsNumStartBitConf4";
        internal const string rdrsNumLenBitConf4 = "rdrsNumLenBitConf4";
        internal const string rdrsPrxStartBitConf4 = "rdrsPrxStartBitConf4";
        internal const string rdrsPrxLenBitConf4 = "rdrsPrxLenBitConf4";

        internal const string rdrsBitsConf5 = "rdrsBitsConf5";
        internal const string rdrsNumStartBitConf5 = "rdrsNumStartBitConf5";
        internal const string rdrsNumLenBitConf5 = "rdrsNumLenBitConf5";
        internal const string rdrsPrxStartBitConf5 = "rdrsPrxStartBitConf5";
        internal const string rdrsPrxLenBitConf5 = "rdrsPrxLenBitConf5";

        internal const string apCollectRadioStats = "apCollectRadioStats";
        internal const string apRadioStatsMaxNumberOfEntries = "apRadioStatsMaxNumberOfEntries";
        internal const string numberForDisplay1 = "numberForDisplay1";
        internal const string pathToReaderUpdateHexFile = "pathToReaderUpdateHexFile";
        internal const string pathToReaderUpdateLogFile = "pathToReaderUpdateLogFile";

        internal const string pinLenght = "pinLenght";
        internal const string pinDuress = "pinDuress";
    }

    /// <summary>
    /// Casing is mixed: ID is "id", while the other keys are camel case, such as "ipAddress" and
    /// "portTCP".
    /// </summary>
    internal static class GroupControllersTable
    {
        internal const string ID = "id";
        internal const string IpAddress = "ipAddress";
        internal const string PortTCP = "portTCP";
        internal const string Type = "type";
        internal const string WhatSendOnStart = "whatSendOnStart";
    }

    /// <summary>
    /// ID here is "Id" with a capital I, unlike the lower-case "id" most other classes use. A
    /// case-sensitive match needs this exact constant.
    /// </summary>
    internal static class EntityTable
    {
        internal const string ID = "Id";
        internal const string TAG = "tag";
    }


    /// <summary>
    /// PersonId keeps its capital P in the text, while CardPrx and CardNum become "cardPrx" and
    /// "cardNum" with a lower-case c.
    /// </summary>
    internal static class KdCardsTable
    {
        internal const string CardPrx = "cardPrx";
        internal const string CardNum = "cardNum";
        internal const string PersonId = "PersonId";
    }

    /// <summary>
    /// The global mask has the keys systemState and floor. The specific mask below adds elevatorId
    /// and elevatorGroupId to those two.
    /// </summary>
    internal static class CopGlocalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string floor = "floor";
    }

    internal static class CopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string elevatorId = "elevatorId";
        internal const string elevatorGroupId = "elevatorGroupId";
        internal const string floor = "floor";
    }
    /// <summary>
    /// TimezoneId has identical text here, in AxxShiftWorkItemTable and in AxxAccessLevelItemTable.
    /// </summary>
    internal static class AxxWeekScheduleItemTable
    {
        internal const string TimezoneId = "TimezoneId";
        internal const string Begin = "Begin";
        internal const string End = "End";
        internal const string Days = "Days";
    }
    internal static class AxxPersonTable
    {
        internal const string Id = "Id";
        internal const string Begin = "Begin";
        internal const string End = "End";
        internal const string PinCode = "PinCode";
        /// <summary>
        /// PassMode holds "passMode" with a lower-case p. Its neighbours Id, Begin, End, PinCode
        /// and AccessCode keep their capitals, so this key must be copied exactly.
        /// </summary>
        internal const string PassMode = "passMode";
        internal const string AccessCode = "AccessCode";
    }
    internal static class AxxShiftWorkItemTable
    {
        internal const string TimezoneId = "TimezoneId";
    }
    /// <summary>
    /// Only Name is declared here. AxxTimezoneTable below uses the same "Name" text under the
    /// identifier NAME.
    /// </summary>
    internal static class AxxAccessLevelTable
    {
        internal const string Name = "Name";
    }
    internal static class AxxAccessLevelItemTable
    {
        internal const string AccessLevelId = "AccessLevelId";
        internal const string ReaderAddress = "ReaderAddress";
        internal const string TimezoneId = "TimezoneId";
        internal const string UseLocalAntipassback = "UseLocalAntipassback";
        internal const string CardType = "CardType";
        internal const string UsePinCard = "UsePinCard";
        /// <summary>
        /// The text of UseGlobalAntipassback is "UserGlobalAntipassback", while
        /// UseLocalAntipassback's text equals its identifier, so match data by the quoted text.
        /// </summary>
        internal const string UseGlobalAntipassback = "UserGlobalAntipassback";
        internal const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
        internal const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
        internal const string PermmisionToArmZone = "PermmisionToArmZone";
        internal const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
        internal const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";
        internal const string PermissionKe = "PermissionKe";
    }
    internal static class AxxHolidayTable
    {
        internal const string Day = "Day";
    }
    internal static class AxxTimezoneTable
    {
        internal const string NAME = "Name";
    }
    /// <summary>
    /// Id here is the lower-case "id", while AxxPersonTable.Id is "Id". Begin and End share their
    /// texts with AxxPersonTable and AxxWeekScheduleItemTable.
    /// </summary>
    internal static class AxxPerson2AccessLevelTable
    {
        internal const string Id = "id";
        internal const string AccessLevelId = "AccessLevelId";
        internal const string PersonId = "PersonId";
        internal const string Begin = "Begin";
        internal const string End = "End";
    }
    /// <summary>
    /// The identifier FLOOR is upper case, but its text is "floor", the same text the floor members
    /// of the two Dop mask classes below hold.
    /// </summary>
    internal static class DopGlobalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string FLOOR = "floor";

    };
    internal static class DopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";

    };
    /// <summary>
    /// Has the same four keys as DopSpecificAccessMaskTable plus callType, whose text matches
    /// Reader2CallTypeTable.callType.
    /// </summary>
    internal static class DopWithCtAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";
        internal const string callType = "callType";

    };
    /// <summary>
    /// UNKNOWN is -1, so default(ActiveState) and any zeroed field read as INACTIVE, not UNKNOWN.
    /// Code that needs UNKNOWN as a starting value has to assign it explicitly.
    /// </summary>
    internal enum ActiveState
    {
        UNKNOWN = -1,
        INACTIVE = 0,
        ACTIVE = 1,
        BLOCKED = 2
    };

    /// <summary>
    /// The sensitivity key has the same text as SensorsNasTable.SENSITIVITY. number and
    /// configuration have no counterpart in that class.
    /// </summary>
    internal static class IO16InputTable
    {
        internal const string NUMBER = "number";
        internal const string CONFIGURATION = "configuration";
        internal const string SENSITIVITY = "sensitivity";
    }

    /// <summary>
    /// Holds the same string markers "1" and "2" as the Version46 class. Inside this namespace,
    /// PicVersion resolves to this type.
    /// </summary>
    internal static class PicVersion
    {
        internal const string SYVOLOR = "1";
        internal const string EWE4 = "2";
    }

    /// <summary>
    /// Its texts are identical to the Version46 KdVirtualReaderTable, and numRdr also matches
    /// KdReaderTable.NUM_RDR in this namespace.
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
    }

    internal static class KoneCommonFields
    {
        internal const string allowedSourceFront = "allowedSourceFront";
        internal const string allowedSourceRear = "allowedSourceRear";
        internal const string allowedDestinationFront = "allowedDestinationFront";
        internal const string allowedDestinationRear = "allowedDestinationRear";
    }

    /// <summary>
    /// SecondFactorDoNotMatch is uint.MaxValue. Casting it to int in a constant expression fails to
    /// compile unless wrapped in unchecked, and then it yields -1.
    /// </summary>
    internal static class NegativeAccessRequestTypes
    {
        internal const uint Zero = 0;
        internal const uint SuspeciousBehavior = 1;
        internal const uint RepeatedRequestCancelled = 2;
        internal const uint AccessDeniedNoPin = 3;
        internal const uint AccessCodeNotAllowed = 20;
        internal const uint SecondFactorDoNotMatch = 0xffffffff;
    }

    /// <summary>
    /// Card and AccessCode are int, while the negative codes are uint. An expression mixing an int
    /// with a uint promotes both to long.
    /// </summary>
    internal static class PositiveAccessRequestTypes
    {
        internal const int Card = 1;
        internal const int AccessCode = 2;
    }

    /// <summary>
    /// callTypeBypass is its own key next to callType, not an alternative spelling of it.
    /// </summary>
    internal static class Reader2CallTypeTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string virtualReader = "virtualReader";
        internal const string callType = "callType";
        internal const string callTypeBypass = "callTypeBypass";
    }

    internal static class Reader2CopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string elevatorId = "elevatorId";
        internal const string groupId = "groupId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
    }

    internal static class Reader2DopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string dopSourceSideId = "dopSourceSideId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
        internal const string autoSendRcgifFrame = "autoSendRcgifFrame";
    }

    /// <summary>
    /// Stops at DOOR_FAULT = 16. The values 17 and 18, which the Version46 enum names ACCESS_DENIED
    /// and ACCESS_GRANTED, cast here to unnamed values: Enum.IsDefined returns false for them and
    /// ToString prints the bare digits.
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
        DOOR_FAULT = 16
    }

    /// <summary>
    /// READER and NOT_USED are both 0 here too, so a stored 0 equals either constant.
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
    /// Its texts are identical to the Version46 class. KONF_WEJ is "konfWej", while the two delay
    /// keys keep their underscores.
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
    /// NAME_MAX_LENGTH is 128, twice the ZONE_NAME_MAX_LENGTH in ZonesTable below.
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
    /// ID_DEV and ID_OUT use underscores, while NUMER_WYJSCIA is the camel-case "numerWyjscia". All
    /// eight texts match the Version46 class.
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
    /// At 64, ZONE_NAME_MAX_LENGTH is the smallest of the three length limits in this namespace;
    /// the input and output name limits are 128 each.
    /// </summary>
    internal static class ZonesTable
    {
        internal const string ID = "id";
        internal const string NAZWA = "nazwa";
        internal const int ZONE_NAME_MAX_LENGTH = 64;
    }
}
