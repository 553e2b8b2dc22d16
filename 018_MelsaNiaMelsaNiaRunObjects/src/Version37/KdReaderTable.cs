/*
 * Collects the string keys that name reader setting fields for the Version37 namespace, so callers
 * refer to a field through a constant instead of repeating the literal. Every member is a const
 * string, so its value is copied into each caller at compile time and a change here takes effect
 * only after those callers are rebuilt. The class holds no state and needs no call order. The
 * Version38 class of the same name repeats these keys, so a key changed here is not carried over
 * to it.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	internal static class KdReaderTable
	{
		public const string ID = "id";
		public const string NUM_RDR = "numRdr";
		/// <summary>
		/// Callers use the name ACTYWNY, but the key text itself is "aktywny", so search by the
		/// value when tracing where this field is read.
		/// </summary>
		public const string ACTYWNY = "aktywny";
		public const string KOD_ZDARZENIA_UPR = "kod_zdarzenia_upr";
		public const string NUMER_WYJSCIA_RYGIEL = "numer_wyjscia_rygiel";
		public const string NUMER_WYJSCIA_ALARM = "numer_wyjscia_alarm";
		public const string CZAS_RYGLA = "czas_rygla";

		/// <summary>
		/// Name suggests, that this is alarm time, actually it is disalarm time for standard reader
		/// </summary>
		public const string CZAS_ALARMU = "czas_alarmu";

		public const string CZAS_NA_ZAMKNIECIE_DRZWI = "czas_na_zamkniecie_drzwi";
		public const string NUMER_WEJSCIA_KONTAKTRON = "numer_wejscia_kontaktron";
		public const string NUMER_WEJSCIA_PRZYCISK = "numer_wejscia_przycisk";

		public const string WAITONPASS_EN = "waitOnPass_En";
		public const string WAITONPASS_LOGWAIT = "waitOnPass_LogWait";
		public const string WAITONPASS_LOGNOTPASS = "waitOnPass_LogNotPass";
		public const string WAITONPASS_TIME = "waitOnPass_Time";

		// Must be 0 or 1 only
		public const string BEEP_ON_ALARM = "beepOnAlarm";

		public const string CZAS_NA_ZAMKNIECIE_LOG_DELAY = "czas_na_zamkniecie_log_delay";
		public const string BEEP_ON_ACCESS_GRANTED = "beepOnAccessGranted";
		public const string CZAS_NA_ZAMKNIECIE_DRZWI_OTWARCIE_NA_STALE = "czas_na_zamkniecie_drzwi_otwarcie_na_stale";
		public const string ELEVATOR_RDR = "elevatorRdr";
		public const string ALARM_AND_LOG_ON_FORCE_DOOR = "alarmAndLogOnForceDoor";
		public const string CLOSE_RELAY_AFTER_OPEN_OR_CLOSE = "closeRelayAfterOpenOrClose";
		public const string CLOSE_RELAY_DELAY_TIME = "closeRelayDelayTime";

		public const string CANCEL_ALARMS_IF_POSSIBLE = "cancelAlarmsIfPossible";

		/// <summary>
		/// The two timezone keys differ in case inside the text: "blockTimezoneId" versus
		/// "unBlockTimezoneId" with a capital B.
		/// </summary>
		public const string BLOCK_TIMEZONE_ID = "blockTimezoneId";
		public const string UNBLOCK_TIMEZONE_ID = "unBlockTimezoneId";

		public const string ONLINE_COM_ENABLE = "onlineComEnable";
		public const string ONLINE_COM_REQ_TIME = "onlineComReqTime";
		public const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "onlineComWhatToDoAfterTime";

		public const string PIN_ON_OTHER_READER = "pinOnOtherReader";

		public const string ROZKAZ = "rozkaz";
		public const string ROZKAZ_ID = "rozkaz_id";

		public const string READER_MODE = "readerMode";
		public const string RCP_DEFAULT_MODE = "rcpDefaultMode";

		public const string READER_CONNECTED_CURRENT_THRESHOLD = "readerConnectedCurrentThreshold";
		public const string ACCESS_FOR_ALL_CARDS = "accessForAllCards";
		public const string BISTABLE_MODE = "bistableMode";

		public const string OTHER_EVENT_FOR_BUTTON = "otherEventForButton";

		public const string EVACUATION_INPUT = "evacuationInput";
	}
}
