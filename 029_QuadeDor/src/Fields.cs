/*
 * Defines the bit values, mode enums and string name tables that the rest of the quadedor code
 * shares. MAlarms, MSigType and MMode are byte-sized bit values. MAlarms members can be combined,
 * MSigType uses bit 0x20 and MMode uses the two top bits, 0xC0. MelronorMode and FormatMode are
 * separate enums whose numbers do not line up. Reacts, States and Params hold string constants
 * whose text is the value other code receives.
 */
using System;

namespace QuadeDor
{
	/// <summary>
	/// Values can be OR-ed together, so a byte with Alarm and Tamper set is 0x18. Bits 0x01 to
	/// 0x04, 0x20 and 0x80 have no member here.
	/// </summary>
	[Flags]
	internal enum MAlarms : byte
	{
		Alarm		= 0x08, // КТС тревога
		Tamper		= 0x10, // КТС вскрытие
		LowPower	= 0x40, // Низкий уровень питания
	}

	internal enum MSigType : byte // 1 бит (0x20)
	{
		SigPRM = 0,	// 0 - последнее состояние сигнала 'ПРМ '
		SigPRD = 0x20	// 1 - последние состояние сигнала 'ПРД'
	}

	/// <summary>
	/// Values sit in bits 6 and 7, so mask with 0xC0 before comparing. The fourth combination,
	/// 0xC0, has no member.
	/// </summary>
	internal enum MMode : byte // 2 бита initMode
	{
		Duty		= 0x00, // 0 - Дежурный режим
		Adjust		= 0x40, // 1 - Настройка
		PwrUpTuning	= 0x80, // 2 - Tuning
	}

	/// <summary>
	/// Not marked [Flags], and Threshold is 4 rather than 3, so these numbers must not be cast to
	/// or from FormatMode.
	/// </summary>
	internal enum MelronorMode : byte
	{
		Undefined = 0,
		Duty = 1,
		Adjust = 2,
		Threshold = 4
	}

	/// <summary>
	/// Adjust mode splits into IR and RB display formats, so this has one more member than
	/// MelronorMode.
	/// </summary>
	internal enum FormatMode : byte
	{
		/// <summary>
		/// Implicit numbering gives Duty 0, AdjustIR 1, AdjustRB 2 and Threshold 3.
		/// </summary>
		Duty,
		AdjustIR,
		AdjustRB,
		Threshold,
	}

	internal static class Reacts
	{
		internal const string CHECK_PASSED = "CHECK_PASSED";

		internal const string SEARCH = "SEARCH";
		internal const string ARM = "ARM";
		internal const string DISARM = "DISARM";
		internal const string REMOTE_CONTROL = "REMOTE_CONTROL";
		internal const string WORK_MODE = "WORK_MODE";
		internal const string LEARN_MODE = "LEARN_MODE";
		internal const string SET_POWER = "SET_POWER";
		internal const string UNSET_POWER = "UNSET_POWER";
		internal const string SEND_CFG = "SEND_CFG";
		internal const string MODE = "MODE";
		internal const string TRESHOLD = "TRESHOLD";
		internal const string SETUP = "SETUP";
		internal const string HANDLE_ALARMS = "HANDLE_ALARMS";
		internal const string SET_BR_INIT = "SET_BR_INIT";
		internal const string SET_BR_ = "SET_BR_";
		internal const string SET_WORK_MODE = "SET_WORK_MODE";
		internal const string SET_ADJUST_MODE = "SET_ADJUST_MODE";

		internal const string ON = "ON";
		internal const string OFF = "OFF";
	}

	/// <summary>
	/// Each value is the name's own text, so editing a value, not just the identifier, changes what
	/// other code receives.
	/// </summary>
	internal static class States
	{
		internal const string DUTY_MODE = "DUTY_MODE";

		internal const string ADJUST_MODE = "ADJUST_MODE";
		internal const string ADJ_IR_MODE = "ADJ_IR_MODE";

		internal const string TRESHOLD_MODE = "TRESHOLD_MODE";

		internal const string INTRUDER_LOW = "INTRUDER_LOW";
		internal const string INTRUDER_MID = "INTRUDER_MID";
		internal const string INTRUDER_HIGH = "INTRUDER_HIGH";

		internal const string LOW_POWER = "LOW_POWER";

		internal const string ALARM_IR = "ALARM_IR";
		internal const string ALARM_RB = "ALARM_RB";

		internal const string POWER_UP_TUNING = "POWER_UP_TUNING";

		internal const string WAS_ALARM = "WAS_ALARM"; // Тревожил флаг покидает дисплей извещателя по экспирации таймера, при этом датчик еще пребывает в режиме Тревога.

		internal const string OFFLINE = "OFFLINE";

		internal const string ALARM = "ALARM";
		internal const string ARMED = "ARMED";
		internal const string DISARMED = "DISARMED";
		internal const string ALARM_INIT = "ALARM_INIT";
		internal const string ALARM_RC = "ALARM_RC";

		internal const string TAMPER = "TAMPER";
	}

	/// <summary>
	/// Unlike the other tables, values are lowercase keys, and some differ from the identifier:
	/// SW_VER is sw_version.
	/// </summary>
	internal static class Params
	{
		internal const string INITIAL_STATE = "initial_state";
		internal const string IND_TIMEOUT = "ind_timeout";
		internal const string ADDRESS = "address";
		internal const string PORT = "port";
		internal const string PROD_CODE = "prod_code";
		internal const string TYPE = "type";
		internal const string SERIAL = "serial";
		internal const string SW_VER = "sw_version";
		internal const string SENSIVITY = "sensivity";
		internal const string H_VERSION = "h_version";
		internal const string PULSE_PERIOD = "pulse_period";
		internal const string SKIP_ALARMS = "skip_alarms";
		internal const string ANTIMASK = "antimask";
		internal const string CTRL_MODE = "ctrl_mode";
		internal const string ACTIVE_PC = "active_pc";
		internal const string ACTIVE_AUTO = "active_auto";
		internal const string GAIN = "gain";
		internal const string TRESHOLD = "treshold";
		internal const string LETTER = "letter";
		internal const string INIT_MODE = "init_mode";
		internal const string BRIGHTNESS = "brightness";
		internal const string MODE = "mode";
		internal const string DELAY = "delay";
	}
}
