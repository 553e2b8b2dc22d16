/*
 * Lists the key strings for device information and configuration parameters, plus the three
 * columns of the card table. The parameters fall into repeated families: five reader bit
 * configurations, four extension ports, network settings, alarm relays, OSDP, GSM modem status,
 * anpr and picture paths, radio statistics and reader-update paths. Each value is the literal key
 * text. Renaming a constant in C# keeps lookups working, while editing a string addresses a
 * different key.
 */
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.Version44;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    static class DevInfoConfigParams
    {
        internal const string devName = "devName";
        internal const string devSN = "devSN";
        internal const string devFwVersion = "devFwVersion";
        internal const string devFwCompDate = "devFwCompDate";
        internal const string devAppVersion = "devAppVersion";
        internal const string devAppCompDate = "devAppCompDate";
        /// <summary>
        /// Each reader configuration N (1 and 2 here, 3 to 5 further down) uses the same five keys:
        /// rdrsBitsConfN plus start and length keys for Num and Prx. A further configuration
        /// therefore needs all five strings.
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
        /// The ports run from P4 down to P1, each with a DevType and a DevAdrMask key; the order of
        /// declaration does not affect any value.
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
        /// <summary>
        /// devIP, devGateway, devMask and devDhcp are separate keys for one network setup and are
        /// read one at a time.
        /// </summary>
        internal const string devIP = "devIP";
        internal const string devGateway = "devGateway";
        internal const string devMask = "devMask";
        internal const string devDhcp = "devDhcp";
        /// <summary>
        /// The four devAlarmOn keys form two pairs: NoServerComm with a time and a relay key, and
        /// SpecialInput with a relay number and a relay time.
        /// </summary>
        internal const string devAlarmOnNoServerCommTime = "devAlarmOnNoServerCommTime";
        internal const string devAlarmOnNoServerCommRel = "devAlarmOnNoServerCommRel";
        internal const string devAlarmOnSpecialInputRelayNum = "devAlarmOnSpecialInputRelayNum";
        internal const string devAlarmOnSpecialInputRelayTime = "devAlarmOnSpecialInputRelayTime";
        internal const string timeWaitOnCardAfterLicensePlate = "timeWaitOnCardAfterLicensePlate";
        internal const string devCardFormat = "devCardFormat";
        /// <summary>
        /// osdpBaudrate and osdpTimeout sit apart from the two osdpKey entries after the blank
        /// line.
        /// </summary>
        internal const string osdpBaudrate = "osdpBaudrate";
        internal const string osdpTimeout = "osdpTimeout";

        /// <summary>
        /// These constants hold only parameter names, not key material.
        /// </summary>
        internal const string osdpKey1 = "osdpKey1";
        internal const string osdpKey2 = "osdpKey2";
        /// <summary>
        /// tcpIpAdr1 and tcpPort1 are the only address and port pair declared, both numbered 1.
        /// </summary>
        internal const string tcpIpAdr1 = "tcpIpAdr1";
        internal const string tcpPort1 = "tcpPort1";
        internal const string accessVariant = "accessVariant";
        internal const string maxLogsInStemLogsTable = "maxLogsInStemLogsTable";
        /// <summary>
        /// The four anpr keys name locations for plates, integration and config XML, next to the
        /// two picture-storage keys below them.
        /// </summary>
        internal const string anprPathMainLocation = "anprPathMainLocation";
        internal const string anprPathPlatesImg = "anprPathPlatesImg";
        internal const string anprPathPlatesIntegration = "anprPathPlatesIntegration";
        internal const string anprPathConfigXmlLocation = "anprPathConfigXmlLocation";
        internal const string outputStateAfterRestart = "outputStateAfterRestart";
        internal const string campicsPatchToStorage = "campicsPatchToStorage";
        internal const string pathTempPicStorage = "pathTempPicStorage";
        /// <summary>
        /// The seven gsmModem keys cover number, SIM status, firmware, IMEI, signal strength, error
        /// and operator.
        /// </summary>
        internal const string gsmModemNumber = "gsmModemNumber";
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
        /// Configurations 3 to 5 repeat the five-key pattern of 1 and 2, key for key.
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
        /// <summary>
        /// apCollectRadioStats pairs with apRadioStatsMaxNumberOfEntries, which is a separate key.
        /// </summary>
        internal const string apCollectRadioStats = "apCollectRadioStats";
        internal const string apRadioStatsMaxNumberOfEntries = "apRadioStatsMaxNumberOfEntries";
        internal const string numberForDisplay1 = "numberForDisplay1";
        /// <summary>
        /// Reader update uses two path keys, one for the hex file and one for the log file.
        /// </summary>
        internal const string pathToReaderUpdateHexFile = "pathToReaderUpdateHexFile";
        internal const string pathToReaderUpdateLogFile = "pathToReaderUpdateLogFile";

        /// <summary>
        /// This key is matched literally as pinLenght; always go through this constant so that
        /// every lookup uses the same text.
        /// </summary>
        internal const string pinLenght = "pinLenght";

        internal const string pinDuress = "pinDuress";
    }

    /// <summary>
    /// Column names for the card table: cardPrx and cardNum, plus PersonId, whose text matches
    /// AxxPerson2AccessLevelTable.PersonId.
    /// </summary>
    static class KdCardsTable
    {
        internal const string CardPrx = "cardPrx";
        internal const string CardNum = "cardNum";
        internal const string PersonId = "PersonId";
    }
}
