/*
 * Gives device parameter names as compile-time string constants. Each value is spelled exactly
 * like its identifier, so code in the assembly can name a parameter without typing a literal.
 * Because the members are const, each reference gets the text copied in at compile time. Changing
 * a value changes what every such reference reads or writes, while renaming only an identifier
 * leaves the text alone. The class holds no state and has no methods, so no call order applies.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  /// <summary>
  /// Static, so it can't be instantiated, and internal, so only this assembly can reach the names.
  /// </summary>
  internal static class DevInfoConfigParams
  {
    /// <summary>
    /// The first six names share the dev prefix. Other dev names (devStartsCnt, devIP, devMACeth0)
    /// come later, so that prefix doesn't mark one block.
    /// </summary>
    internal const string devName = "devName";
    internal const string devSN = "devSN";
    internal const string devFwVersion = "devFwVersion";
    internal const string devFwCompDate = "devFwCompDate";
    internal const string devAppVersion = "devAppVersion";
    internal const string devAppCompDate = "devAppCompDate";
    /// <summary>
    /// Conf1 and Conf2 each have five names in a fixed order: Bits, NumStartBit, NumLenBit,
    /// PrxStartBit, PrxLenBit.
    /// </summary>
    internal const string rdrsBitsConf1 = "rdrsBitsConf1";          // BITSETs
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
    /// The ext_ pairs run from P4 down to P1, and each pair is a DevType name followed by a
    /// DevAdrMask name.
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
    /// Four names from devIP to devDhcp sit together. They are followed by four devAlarmOn names,
    /// two for NoServerComm and two for SpecialInput.
    /// </summary>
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
    /// <summary>
    /// Four osdp-prefixed names come together: Baudrate, Timeout, Key1 and Key2.
    /// </summary>
    internal const string osdpBaudrate = "osdpBaudrate";
    internal const string osdpTimeout = "osdpTimeout";
    internal const string osdpKey1 = "osdpKey1";
    internal const string osdpKey2 = "osdpKey2";
    internal const string tcpIpAdr1 = "tcpIpAdr1";
    internal const string tcpPort1 = "tcpPort1";
    internal const string accessVariant = "accessVariant";
    internal const string maxLogsInStemLogsTable = "maxLogsInStemLogsTable";
    /// <summary>
    /// Four names begin with anprPath and sit next to each other.
    /// </summary>
    internal const string anprPathMainLocation = "anprPathMainLocation";
    internal const string anprPathPlatesImg = "anprPathPlatesImg";
    internal const string anprPathPlatesIntegration = "anprPathPlatesIntegration";
    internal const string anprPathConfigXmlLocation = "anprPathConfigXmlLocation";
    internal const string outputStateAfterRestart = "outputStateAfterRestart";
    /// <summary>
    /// The value is exactly campicsPatchToStorage, so any text compared with it needs that
    /// spelling.
    /// </summary>
    internal const string campicsPatchToStorage = "campicsPatchToStorage";
    internal const string pathTempPicStorage = "pathTempPicStorage";
    /// <summary>
    /// Seven gsmModem names follow in one block.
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
    /// Groups 3, 4 and 5 follow the Conf1 pattern, making five groups of five names, twenty-five in
    /// all. The groups aren't contiguous, because other names sit between Conf2 and Conf3.
    /// </summary>
    internal const string rdrsBitsConf3 = "rdrsBitsConf3";          // BITSETs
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
    /// Two names start with ap, and numberForDisplay1 stands alone.
    /// </summary>
    internal const string apCollectRadioStats = "apCollectRadioStats";
    internal const string apRadioStatsMaxNumberOfEntries = "apRadioStatsMaxNumberOfEntries";
    internal const string numberForDisplay1 = "numberForDisplay1";

    /// <summary>
    /// The two reader-update path names are set apart in their own block.
    /// </summary>
    internal const string pathToReaderUpdateHexFile = "pathToReaderUpdateHexFile";
    internal const string pathToReaderUpdateLogFile = "pathToReaderUpdateLogFile";

    /// <summary>
    /// The value is exactly pinLenght, so a lookup spelled any other way won't match it.
    /// </summary>
    internal const string pinLenght = "pinLenght";
    internal const string pinDuress = "pinDuress";
  }
}
