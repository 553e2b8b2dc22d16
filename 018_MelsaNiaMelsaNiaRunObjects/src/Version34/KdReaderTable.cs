/*
 * Holds thirty-four internal string constants inside a region that only groups them in the editor
 * and has no effect on the compiled class. Each value is the exact text callers use, so editing a
 * string changes the name every caller refers to. Renaming an identifier changes only source
 * references.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class KdReaderTable
	{
		#region konfiguracja modulu sk11ee

		internal const string ID = "id"; //Do selecta odczytującego wszystko z tabeli.
		internal const string NUM_RDR = "numRdr";
		/// <summary>
		/// The identifier is spelled with "CT", but the text is "aktywny"; callers get the text.
		/// </summary>
		internal const string ACTYWNY = "aktywny";
		internal const string KOD_ZDARZENIA_UPR = "kod_zdarzenia_upr";
		internal const string NUMER_WYJSCIA_RYGIEL = "numer_wyjscia_rygiel";
		internal const string NUMER_WYJSCIA_ALARM = "numer_wyjscia_alarm";
		internal const string CZAS_RYGLA = "czas_rygla";
		internal const string CZAS_ALARMU = "czas_alarmu";
		internal const string CZAS_NA_ZAMKNIECIE_DRZWI = "czas_na_zamkniecie_drzwi";
		internal const string NUMER_WEJSCIA_KONTAKTRON = "numer_wejscia_kontaktron";
		internal const string NUMER_WEJSCIA_PRZYCISK = "numer_wejscia_przycisk";
		/// <summary>
		/// This constant and the next three share the text prefix "waitOnPass_", with a mixed-case
		/// suffix after the underscore.
		/// </summary>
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
		/// <summary>
		/// This text and UNBLOCK_TIMEZONE_ID's differ only by the leading "un" and the capital B,
		/// so a small slip swaps the two names.
		/// </summary>
		internal const string BLOCK_TIMEZONE_ID = "blockTimezoneId";
		internal const string UNBLOCK_TIMEZONE_ID = "unBlockTimezoneId";
		/// <summary>
		/// The three onlineCom constants share that text prefix and differ only in their endings.
		/// </summary>
		internal const string ONLINE_COM_ENABLE = "onlineComEnable";
		internal const string ONLINE_COM_REQ_TIME = "onlineComReqTime";
		internal const string ONLINE_COM_WHAT_TO_DO_AFTER_TIME = "onlineComWhatToDoAfterTime";
		internal const string PIN_ON_OTHER_READER = "pinOnOtherReader";
		/// <summary>
		/// ROZKAZ and ROZKAZ_ID are separate names; the second adds the "_id" suffix to the first.
		/// </summary>
		internal const string ROZKAZ = "rozkaz";
		internal const string ROZKAZ_ID = "rozkaz_id";
		/// <summary>
		/// This constant and the two after it use camelCase texts that end in "Mode".
		/// </summary>
		internal const string READER_MODE = "readerMode";
		internal const string MONO_BISTABLE_MODE = "monoBistableMode";
		internal const string RCP_DEFAULT_MODE = "rcpDefaultMode";
		#endregion
	}
}
