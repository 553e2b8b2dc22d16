/*
 * Gathers the key strings of a device info and configuration store as constants, so code can name
 * one setting by its constant instead of a literal. Each value is spelled exactly like its
 * identifier. The keys fall into families: identity and version, reader bit layouts numbered 1 to
 * 5, four extension ports, network, alarms, paths, GSM modem details and update-related keys. The
 * fields are declared public, but the class has no access modifier, so they are reachable only
 * within the assembly.
 */
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //dev_info_config
    static class DevInfoConfigParams
    {//devName, devSN, devFwVersion, devFwCompDate, devAppVersion, devAppCompDate, rdrsBitsConf1, rdrsNumStartBitConf1, rdrsNumLenBitConf1, rdrsPrxStartBitConf1, rdrsPrxLenBitConf1, rdrsBitsConf2, rdrsNumStartBitConf2, rdrsNumLenBitConf2, rdrsPrxStartBitConf2, rdrsPrxLenBitConf2, tempEnv, tempCpu, ext_P4_DevType, ext_P4_DevAdrMask, ext_P3_DevType, ext_P3_DevAdrMask, ext_P2_DevType, ext_P2_DevAdrMask, ext_P1_DevType, ext_P1_DevAdrMask, devStartsCnt, dbgLevel, devIP, devGateway, devMask, devDhcp, devAlarmOnNoServerCommTime, devAlarmOnNoServerCommRel, devAlarmOnSpecialInputRelayNum, devAlarmOnSpecialInputRelayTime, timeWaitOnCardAfterLicensePlate, accessVariant

        /// <summary>
        /// String is System.String, the same type as the string keyword, which is why the file
        /// imports System.
        /// </summary>
        public const String devName            = "devName";
        public const String devSN              = "devSN";
        public const String devFwVersion       = "devFwVersion";
        public const String devFwCompDate      = "devFwCompDate";
        public const String devAppVersion      = "devAppVersion";
        public const String devAppCompDate     = "devAppCompDate";
        /// <summary>
        /// Each numbered reader layout has five keys: a bits value, then a start and length pair
        /// for Num and another for Prx.
        /// </summary>
        public const String rdrsBitsConf1      = "rdrsBitsConf1";
        public const String rdrsNumStartBitConf1 = "rdrsNumStartBitConf1";
        public const String rdrsNumLenBitConf1 = "rdrsNumLenBitConf1";
        public const String rdrsPrxStartBitConf1 = "rdrsPrxStartBitConf1";
        public const String rdrsPrxLenBitConf1 = "rdrsPrxLenBitConf1";
        public const String rdrsBitsConf2 = "rdrsBitsConf2";
        public const String rdrsNumStartBitConf2 = "rdrsNumStartBitConf2";
        public const String rdrsNumLenBitConf2 = "rdrsNumLenBitConf2";
        public const String rdrsPrxStartBitConf2 = "rdrsPrxStartBitConf2";
        public const String rdrsPrxLenBitConf2 = "rdrsPrxLenBitConf2";
        public const String tempEnv            = "tempEnv";
        public const String tempCpu            = "tempCpu";
        /// <summary>
        /// The extension ports are listed from P4 down to P1, each with a DevType and a DevAdrMask
        /// key. Declaration order has no effect on the values.
        /// </summary>
        public const String ext_P4_DevType     = "ext_P4_DevType";
        public const String ext_P4_DevAdrMask  = "ext_P4_DevAdrMask";
        public const String ext_P3_DevType     = "ext_P3_DevType";
        public const String ext_P3_DevAdrMask  = "ext_P3_DevAdrMask";
        public const String ext_P2_DevType     = "ext_P2_DevType";
        public const String ext_P2_DevAdrMask  = "ext_P2_DevAdrMask";
        public const String ext_P1_DevType     = "ext_P1_DevType";
        public const String ext_P1_DevAdrMask  = "ext_P1_DevAdrMask";
        public const String devStartsCnt       = "devStartsCnt";
        public const String dbgLevel           = "dbgLevel";
        /// <summary>
        /// devIP, devGateway, devMask and devDhcp form the network group. They are separate keys,
        /// so each one must be read on its own.
        /// </summary>
        public const String devIP              = "devIP";
        public const String devGateway         = "devGateway";
        public const String devMask            = "devMask";
        public const String devDhcp            = "devDhcp";
        /// <summary>
        /// The four devAlarmOn keys come in pairs: NoServerComm with Time and Rel, and
        /// SpecialInputRelay with Num and Time.
        /// </summary>
        public const String devAlarmOnNoServerCommTime = "devAlarmOnNoServerCommTime";
        public const String devAlarmOnNoServerCommRel = "devAlarmOnNoServerCommRel";
        public const String devAlarmOnSpecialInputRelayNum = "devAlarmOnSpecialInputRelayNum";
        public const String devAlarmOnSpecialInputRelayTime = "devAlarmOnSpecialInputRelayTime";
        public const String timeWaitOnCardAfterLicensePlate = "timeWaitOnCardAfterLicensePlate";
        public const String devCardFormat      = "devCardFormat";
        /// <summary>
        /// Holds the OSDP settings: a baudrate, a timeout and two keys numbered 1 and 2.
        /// </summary>
        public const String osdpBaudrate       = "osdpBaudrate";
        public const String osdpTimeout        = "osdpTimeout";
        public const String osdpKey1           = "osdpKey1";
        public const String osdpKey2           = "osdpKey2";
        /// <summary>
        /// tcpIpAdr1 and tcpPort1 carry the suffix 1 in their values, so that suffix must be
        /// included when matching.
        /// </summary>
        public const String tcpIpAdr1          = "tcpIpAdr1";
        public const String tcpPort1           = "tcpPort1";
        public const String accessVariant      = "accessVariant";
        public const String maxLogsInStemLogsTable = "maxLogsInStemLogsTable";
        /// <summary>
        /// The four anprPath keys and the two picture path keys below only name the settings; the
        /// values are key names, not paths.
        /// </summary>
        public const String anprPathMainLocation = "anprPathMainLocation";
        public const String anprPathPlatesImg  = "anprPathPlatesImg";
        public const String anprPathPlatesIntegration = "anprPathPlatesIntegration";
        public const String anprPathConfigXmlLocation = "anprPathConfigXmlLocation";
        public const String outputStateAfterRestart = "outputStateAfterRestart";
        public const String campicsPatchToStorage = "campicsPatchToStorage";
        public const String pathTempPicStorage = "pathTempPicStorage";
        /// <summary>
        /// Seven gsmModem keys cover the number, SIM status, firmware, IMEI, signal strength, error
        /// and operator.
        /// </summary>
        public const String gsmModemNumber = "gsmModemNumber";
        public const String gsmModemSimStatus = "gsmModemSimStatus";
        public const String gsmModemFW = "gsmModemFW";
        public const String gsmModemIMEI = "gsmModemIMEI";
        public const String gsmModemSignalStrength = "gsmModemSignalStrength";
        public const String gsmModemError = "gsmModemError";
        public const String gsmModemOperator = "gsmModemOperator";
        /// <summary>
        /// lastUpdateUniqueId and firstRunAfterUpdate are the two update-related keys.
        /// </summary>
        public const String lastUpdateUniqueId = "lastUpdateUniqueId";
        public const String firstRunAfterUpdate = "firstRunAfterUpdate";
        /// <summary>
        /// Layouts 3, 4 and 5 use the same five-key shape as layouts 1 and 2 above and differ only
        /// in the trailing digit.
        /// </summary>
        public const String rdrsBitsConf3 = "rdrsBitsConf3";
        public const String rdrsNumStartBitConf3 = "rdrsNumStartBitConf3";
        public const String rdrsNumLenBitConf3 = "rdrsNumLenBitConf3";
        public const String rdrsPrxStartBitConf3 = "rdrsPrxStartBitConf3";
        public const String rdrsPrxLenBitConf3 = "rdrsPrxLenBitConf3";
        public const String rdrsBitsConf4 = "rdrsBitsConf4";
        public const String rdrsNumStartBitConf4 = "rdrsNumStartBitConf4";
        public const String rdrsNumLenBitConf4 = "rdrsNumLenBitConf4";
        public const String rdrsPrxStartBitConf4 = "rdrsPrxStartBitConf4";
        public const String rdrsPrxLenBitConf4 = "rdrsPrxLenBitConf4";
        public const String rdrsBitsConf5 = "rdrsBitsConf5";
        public const String rdrsNumStartBitConf5 = "rdrsNumStartBitConf5";
        public const String rdrsNumLenBitConf5 = "rdrsNumLenBitConf5";
        public const String rdrsPrxStartBitConf5 = "rdrsPrxStartBitConf5";
        public const String rdrsPrxLenBitConf5 = "rdrsPrxLenBitConf5";
        /// <summary>
        /// The two ap keys and numberForDisplay1 close the list. Appending a key here does not
        /// change any existing value.
        /// </summary>
        public const String apCollectRadioStats = "apCollectRadioStats";
        public const String apRadioStatsMaxNumberOfEntries = "apRadioStatsMaxNumberOfEntries";
        public const String numberForDisplay1 = "numberForDisplay1";
    }
}
