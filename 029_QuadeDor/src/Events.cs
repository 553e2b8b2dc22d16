using System.Windows.Forms;
using System.IO.Ports;

namespace QuadeDor
{
	/// <summary>
	/// Event names published by the quadedor; handlers match on these exact strings, so renaming
	/// one silently breaks every subscriber.
	/// </summary>
	internal static class Events
	{
		// Link
		internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
		internal const string LINK_OK = "LINK_OK";
		internal const string LINK_LOST = "LINK_LOST";
		// Control mode
		internal const string ARMED = "ARMED";
		internal const string DISARMED = "DISARMED";
		internal const string ALARM_RC = "ALARM_RC";
		internal const string ALARM_INIT = "ALARM_INIT";
		// Alarm
		internal const string ALARM = "ALARM";
		internal const string ALARM_IR = "ALARM_IR";
		internal const string ALARM_RB = "ALARM_RB";
		internal const string TAMPER = "TAMPER";
		internal const string LOW_POWER = "LOW_POWER";

		// Действие квитирования тревог отправлено
		internal const string ALARMS_HANDLED = "ALARMS_HANDLED";
	}
}
