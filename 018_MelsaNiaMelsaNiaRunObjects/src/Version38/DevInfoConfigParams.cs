/*
 * Names the device information and configuration parameters as constant strings whose values equal
 * their member names: identity and firmware details, reader bit layouts, temperatures, extension
 * port types and address masks, network settings, alarm relays, OSDP, TCP, ANPR and picture paths,
 * GSM modem status, update markers, radio statistics and a display number. The class holds no
 * state, and each value is copied into callers at compile time. The reader bit keys repeat one
 * five-key pattern for groups 1 to 5, and the extension ports are listed from P4 down to P1.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class DevInfoConfigParams
	{
		public const string devName = "devName";
		public const string devSN = "devSN";
		public const string devFwVersion = "devFwVersion";
		public const string devFwCompDate = "devFwCompDate";
		public const string devAppVersion = "devAppVersion";
		public const string devAppCompDate = "devAppCompDate";

		/// <summary>
		/// Each reader bit group has five keys: the bits key, then a start bit and a length for the
		/// Num part and again for the Prx part. The group number is the suffix, so group 3's Num
		/// start bit key is rdrsNumStartBitConf3.
		/// </summary>
		public const string rdrsBitsConf1 = "rdrsBitsConf1";
		public const string rdrsNumStartBitConf1 = "rdrsNumStartBitConf1";
		public const string rdrsNumLenBitConf1 = "rdrsNumLenBitConf1";
		public const string rdrsPrxStartBitConf1 = "rdrsPrxStartBitConf1";
		public const string rdrsPrxLenBitConf1 = "rdrsPrxLenBitConf1";

		public const string rdrsBitsConf2 = "rdrsBitsConf2";
		public const string rdrsNumStartBitConf2 = "rdrsNumStartBitConf2";
		public const string rdrsNumLenBitConf2 = "rdrsNumLenBitConf2";
		public const string rdrsPrxStartBitConf2 = "rdrsPrxStartBitConf2";
		public const string rdrsPrxLenBitConf2 = "rdrsPrxLenBitConf2";

		public const string tempEnv = "tempEnv";
		public const string tempCpu = "tempCpu";

		/// <summary>
		/// Each extension port has a device type key and an address mask key, declared in
		/// descending port order; the order of declaration has no effect on the values.
		/// </summary>
		public const string ext_P4_DevType = "ext_P4_DevType";
		public const string ext_P4_DevAdrMask = "ext_P4_DevAdrMask";

		public const string ext_P3_DevType = "ext_P3_DevType";
		public const string ext_P3_DevAdrMask = "ext_P3_DevAdrMask";

		public const string ext_P2_DevType = "ext_P2_DevType";
		public const string ext_P2_DevAdrMask = "ext_P2_DevAdrMask";

		public const string ext_P1_DevType = "ext_P1_DevType";
		public const string ext_P1_DevAdrMask = "ext_P1_DevAdrMask";

		public const string devStartsCnt = "devStartsCnt";
		public const string dbgLevel = "dbgLevel";

		public const string devIP = "devIP";
		public const string devGateway = "devGateway";
		public const string devMask = "devMask";
		public const string devDhcp = "devDhcp";

		/// <summary>
		/// devAlarmOnNoServerCommTime and devAlarmOnNoServerCommRel form a time and relay pair, as
		/// do the two devAlarmOnSpecialInputRelay keys that follow, though there the relay number
		/// comes first.
		/// </summary>
		public const string devAlarmOnNoServerCommTime = "devAlarmOnNoServerCommTime";
		public const string devAlarmOnNoServerCommRel = "devAlarmOnNoServerCommRel";

		public const string devAlarmOnSpecialInputRelayNum = "devAlarmOnSpecialInputRelayNum";
		public const string devAlarmOnSpecialInputRelayTime = "devAlarmOnSpecialInputRelayTime";
		public const string timeWaitOnCardAfterLicensePlate = "timeWaitOnCardAfterLicensePlate";

		public const string devCardFormat = "devCardFormat";

		public const string osdpBaudrate = "osdpBaudrate";
		public const string osdpTimeout = "osdpTimeout";
		public const string osdpKey1 = "osdpKey1";
		public const string osdpKey2 = "osdpKey2";

		public const string tcpIpAdr1 = "tcpIpAdr1";
		public const string tcpPort1 = "tcpPort1";
		public const string accessVariant = "accessVariant";
		public const string maxLogsInStemLogsTable = "maxLogsInStemLogsTable";

		public const string anprPathMainLocation = "anprPathMainLocation";
		public const string anprPathPlatesImg = "anprPathPlatesImg";
		public const string anprPathPlatesIntegration = "anprPathPlatesIntegration";
		public const string anprPathConfigXmlLocation = "anprPathConfigXmlLocation";

		public const string outputStateAfterRestart = "outputStateAfterRestart";
		/// <summary>
		/// campicsPatchToStorage has "Patch" in both the member name and the key text, so a search
		/// for "Path" will not find it.
		/// </summary>
		public const string campicsPatchToStorage = "campicsPatchToStorage";
		public const string pathTempPicStorage = "pathTempPicStorage";

		public const string gsmModemNumber = "gsmModemNumber";
		public const string gsmModemSimStatus = "gsmModemSimStatus";
		public const string gsmModemFW = "gsmModemFW";
		public const string gsmModemIMEI = "gsmModemIMEI";
		public const string gsmModemSignalStrength = "gsmModemSignalStrength";
		public const string gsmModemError = "gsmModemError";
		public const string gsmModemOperator = "gsmModemOperator";

		public const string lastUpdateUniqueId = "lastUpdateUniqueId";
		public const string firstRunAfterUpdate = "firstRunAfterUpdate";

		/// <summary>
		/// Groups 3 to 5 continue the reader bit pattern that groups 1 and 2 begin above.
		/// </summary>
		public const string rdrsBitsConf3 = "rdrsBitsConf3";
		public const string rdrsNumStartBitConf3 = "rdrsNumStartBitConf3";
		public const string rdrsNumLenBitConf3 = "rdrsNumLenBitConf3";
		public const string rdrsPrxStartBitConf3 = "rdrsPrxStartBitConf3";
		public const string rdrsPrxLenBitConf3 = "rdrsPrxLenBitConf3";

		public const string rdrsBitsConf4 = "rdrsBitsConf4";
		public const string rdrsNumStartBitConf4 = "rdrsNumStartBitConf4";
		public const string rdrsNumLenBitConf4 = "rdrsNumLenBitConf4";
		public const string rdrsPrxStartBitConf4 = "rdrsPrxStartBitConf4";
		public const string rdrsPrxLenBitConf4 = "rdrsPrxLenBitConf4";

		public const string rdrsBitsConf5 = "rdrsBitsConf5";
		public const string rdrsNumStartBitConf5 = "rdrsNumStartBitConf5";
		public const string rdrsNumLenBitConf5 = "rdrsNumLenBitConf5";
		public const string rdrsPrxStartBitConf5 = "rdrsPrxStartBitConf5";
		public const string rdrsPrxLenBitConf5 = "rdrsPrxLenBitConf5";

		public const string apCollectRadioStats = "apCollectRadioStats";
		public const string apRadioStatsMaxNumberOfEntries = "apRadioStatsMaxNumberOfEntries";

		public const string numberForDisplay1 = "numberForDisplay1";
	}
}
