/*
 * Declares shared state vocabulary: two enums that classify parse outcomes and fault severity, and
 * a static class of string constants that name system, zone, area and key-switch states. None of
 * these types holds data or runs logic. Each constant's value is its identifier with the group
 * prefix removed; for example, AREA_ARMED_AWAY is "ARMED_AWAY". Because the prefix is dropped, all
 * groups share one string space, so a bare value cannot always show which group it came from.
 */
namespace QuadeDor
{
	#region enums
	/// <summary>
	/// None is the zero value, so a default or unassigned ParseResult reads as None rather than OK.
	/// </summary>
	internal enum ParseResult
	{
		None,
		OK,
		Incomplete,
		BadData
	}

	/// <summary>
	/// This enum is public while the others are internal, so callers outside the assembly can see
	/// it. The values rise from General (0) to Critical (2), so a numeric comparison such as &gt;=
	/// NeedReconnect also matches Critical.
	/// </summary>
	public enum SeverityLevel
	{
		General,
		NeedReconnect,
		Critical
	}
	#endregion

	#region Connection_States

	#region System_Log



	/// <summary>
	/// The class is static, so it cannot be instantiated. Every member is const, so each one can
	/// serve as a case label in a switch over a received status string.
	/// </summary>
	internal static class ParadoxStates
	{
		/// <summary>
		/// LINK_OK and LINK_LOST are a pair of opposite link states, with no third value between
		/// them.
		/// </summary>
		internal const string SYS_LINK_OK = "LINK_OK";
		internal const string SYS_LINK_LOST = "LINK_LOST";

		/// <summary>
		/// These values keep their TR_ prefix, so SYS_TR_ZONE_TAMPER ("TR_ZONE_TAMPER") does not
		/// collide with AREA_ZONE_TAMPER ("ZONE_TAMPER").
		/// </summary>
		internal const string SYS_TR_SYSTEM = "TR_SYSTEM";
		internal const string SYS_TR_DIALER = "TR_DIALER";
		internal const string SYS_TR_MODULE = "TR_MODULE";
		internal const string SYS_TR_BUS_COMM = "TR_BUS_COMM";
		internal const string SYS_TR_ZONE_TAMPER = "TR_ZONE_TAMPER";
		internal const string SYS_TR_ZONE_BATTERY = "TR_ZONE_BATTERY";
		internal const string SYS_TR_ZONE_FAULT = "TR_ZONE_FAULT";
		internal const string SYS_TR_TIME_LOSS = "TR_TIME_LOSS";
		internal const string SYS_TR_AC = "TR_AC";

		internal const string SYS_BATTERY_FAIL = "BATTERY_FAIL";

		internal const string SYS_AUX_LIMIT = "AUX_LIMIT";
		internal const string SYS_BELL_LIMIT = "BELL_LIMIT";
		internal const string SYS_BELL_ABSENT = "BELL_ABSENT";
		internal const string SYS_ROM_ERROR = "ROM_ERROR";
		internal const string SYS_TR_TLM = "TR_TLM";
		/// <summary>
		/// The four numbered TEL values and the PC value share the text "FAIL_COMM_" and differ
		/// only in their last part, so they must be compared in full.
		/// </summary>
		internal const string SYS_FAIL_COMM_TEL1 = "FAIL_COMM_TEL1";
		internal const string SYS_FAIL_COMM_TEL2 = "FAIL_COMM_TEL2";
		internal const string SYS_FAIL_COMM_TEL3 = "FAIL_COMM_TEL3";
		internal const string SYS_FAIL_COMM_TEL4 = "FAIL_COMM_TEL4";
		internal const string SYS_FAIL_COMM_PC = "FAIL_COMM_PC";
		internal const string SYS_MODULE_TAMPER = "MODULE_TAMPER";
		internal const string SYS_MODULE_ROM_ERR = "MODULE_ROM_ERR";
		internal const string SYS_MODULE_TLM = "MODULE_TLM";
		internal const string SYS_MODULE_COMM = "MODULE_COMM";
		internal const string SYS_MODULE_PRINTER = "MODULE_PRINTER";
		internal const string SYS_MODULE_AC = "MODULE_AC";
		internal const string SYS_MODULE_BATTERY = "MODULE_BATTERY";
		internal const string SYS_MODULE_AUX = "MODULE_AUX";
		internal const string SYS_MISSING_KEYPAD = "MISSING_KEYPAD";
		internal const string SYS_MISSING_MODULE = "MISSING_MODULE";
		internal const string SYS_BUS_GLOBAL_FAIL = "BUS_GLOBAL_FAIL";
		internal const string SYS_BUS_OVERLOAD = "BUS_OVERLOAD";
		internal const string SYS_MODULE_COM_ERR = "MODULE_COM_ERR";

		#endregion  System_Log

		#region Zone_Statuses

		/// <summary>
		/// The zone values are compared as exact strings, so a match depends on the exact spelling
		/// and letter case shown here.
		/// </summary>
		internal const string ZONE_CLOSED = "CLOSED";
		internal const string ZONE_OPENED = "OPENED";
		internal const string ZONE_TAMPERED = "TAMPERED";
		internal const string ZONE_LOW_BATTERY = "LOW_BATTERY";
		internal const string ZONE_SV_TROUBLE = "SV_TROUBLE";
		internal const string ZONE_TX_DELAY = "TX_DELAY";
		internal const string ZONE_SHUTED_DOWN = "SHUTED_DOWN";
		internal const string ZONE_BYPASSED = "BYPASSED";
		internal const string ZONE_IZ_DELAYED = "IZ_DELAYED";
		/// <summary>
		/// This value equals AREA_ENTRY_DELAY ("ENTRY_DELAY"), so one switch cannot list both
		/// constants, because C# rejects duplicate case labels.
		/// </summary>
		internal const string ZONE_ENTRY_DELAY = "ENTRY_DELAY";
		internal const string ZONE_PRS_IN_ALARM = "PRS_IN_ALARM";
		internal const string ZONE_GEN_IN_ALARM = "GEN_IN_ALARM";

		#endregion  Zone_Statuses

		#region Area_Statuses

		/// <summary>
		/// "ARMED" is a prefix of ARMED_AWAY, ARMED_STAY and ARMED_NO_ENTRY, so a StartsWith test
		/// would match all four; only exact equality tells them apart.
		/// </summary>
		internal const string AREA_ARMED = "ARMED";
		internal const string AREA_ARMED_AWAY = "ARMED_AWAY";
		internal const string AREA_ARMED_STAY = "ARMED_STAY";
		internal const string AREA_ARMED_NO_ENTRY = "ARMED_NO_ENTRY";
		internal const string AREA_WAS_ALARM = "WAS_ALARM";
		internal const string AREA_SILENT_ALARM = "SILENT_ALARM";
		internal const string AREA_AUDIBLE_ALARM = "AUDIBLE_ALARM";
		internal const string AREA_FIRE_ALARM = "FIRE_ALARM";
		internal const string AREA_READY_TO_ARM = "READY_TO_ARM";
		internal const string AREA_EXIT_DELAY = "EXIT_DELAY";
		internal const string AREA_ENTRY_DELAY = "ENTRY_DELAY";
		internal const string AREA_TROUBLE = "TROUBLE";
		internal const string AREA_ALARM_IN_MEMORY = "ALARM_IN_MEMORY";
		internal const string AREA_ZONE_BYPASS = "ZONE_BYPASS";
		internal const string AREA_PROGRAMMING = "PROGRAMMING";
		internal const string AREA_LOCK_OUT = "LOCK_OUT";
		internal const string AREA_IZ_ENGAGE = "IZ_ENGAGE";
		internal const string AREA_FIRE_DELAY_PROC = "FIRE_DELAY_PROC";
		internal const string AREA_AUTO_ARM_ENGAGE = "AUTO_ARM_ENGAGE";
		internal const string AREA_VOICE_ARMING = "VOICE_ARMING";
		internal const string AREA_ZONE_TAMPER = "ZONE_TAMPER";
		internal const string AREA_ZONE_LOW = "ZONE_LOW";
		internal const string AREA_ZONE_LOOP = "ZONE_LOOP";
		internal const string AREA_ZONE_SUPERVISION = "ZONE_SUPERVISION";
		internal const string AREA_CANCEL_ALARM = "CANCEL_ALARM";
		internal const string AREA_RECENTLY_CLOSE = "RECENTLY_CLOSE";
		internal const string AREA_STAY_ARMING = "STAY_ARMING";
		internal const string AREA_REMOTE_ARMING = "REMOTE_ARMING";
		internal const string AREA_FOLLOW_DELAY = "FOLLOW_DELAY";
		internal const string AREA_POLICE_DELAY = "POLICE_DELAY";
		internal const string AREA_PANIC_ALARM = "PANIC_ALARM";
		internal const string AREA_REFRESH_ZONE = "REFRESH_ZONE";
		internal const string AREA_IZ_DELAY_FINISH = "IZ_DELAY_FINISH";
		internal const string AREA_EX_DELAY_FINISH = "EX_DELAY_FINISH";
		internal const string AREA_EN_DELAY_FINISH = "EN_DELAY_FINISH";
		internal const string AREA_ALM_DUR_FINISH = "ALM_DUR_FINISH";
		internal const string AREA_NM_DELAY_END = "NM_DELAY_END";
		internal const string AREA_FIRE_DELAY_END = "FIRE_DELAY_END";
		internal const string AREA_AUTO_ARM_REACH = "AUTO_ARM_REACH";
		internal const string AREA_TX_DELAY_FINISH = "TX_DELAY_FINISH";
		internal const string AREA_STAY_READY = "STAY_READY";
		internal const string AREA_FORCE_READY = "FORCE_READY";
		internal const string AREA_BYPASS_READY = "BYPASS_READY";
		internal const string AREA_INHIBIT_READY = "INHIBIT_READY";
		internal const string AREA_ALL_ZONES_CLOSE = "ALL_ZONES_CLOSE";

		#endregion  Area_Statuses

		#region KeySwitch_Statuses

		/// <summary>
		/// These two short values, "ON" and "OFF", are the only key-switch states defined.
		/// </summary>
		internal const string KEYSWITCH_ON = "ON";
		internal const string KEYSWITCH_OFF = "OFF";

		#endregion  KeySwitch_Statuses

	}

	#endregion Connection_States
}
