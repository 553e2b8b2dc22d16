/*
 * Holds the parameter key strings that the driver's tree objects read from their settings
 * messages, plus the set of keys whose change restarts the connection. Root compares
 * CONNECTION_RELATED_PARAMS between the old and current settings and restarts its polling loop
 * when any of them differs.
 */
using System.Collections.Generic;

namespace QuadeDor
{
	/// <summary>
	/// Доп. параметры модуля.
	/// </summary>
	static class ParadoxParams
	{
		/// <summary>
		/// Its value is split on '+' in ParadoxTreeBase.onInit to seed the cached state.
		/// </summary>
		internal const string INITIAL_STATE		= "initial_state";
		internal const string INTERFACE			= "interface";
		internal const string PORT				= "port";
		internal const string BAUD_RATE			= "baud_rate";
		internal const string USER_CODE			= "user_code";
		internal const string IP_ADDRESS		= "ip_address";
		internal const string IP_PORT			= "ip_port";
		internal const string COM_TYPE			= "com_type";
		/// <summary>
		/// Objects other than Root and AcsTemplate delete themselves on init when this is empty or
		/// zero.
		/// </summary>
		internal const string NUMBER			= "number";
		internal const string SERIAL			= "serial";
		internal const string PANEL_TYPE		= "panel_type";
		internal const string LINK_ID			= "link_id";
		internal const string LINK_TYPE			= "link_type";
		/// <summary>
		/// Read per row by Root.updateSprData, which subtracts one to get a zero-based slot index.
		/// </summary>
		internal const string TABLE_NUMBER		= "table_number";
		internal const string INTELLECT_TZ		= "intellect_tz";
		internal const string INTELLECT_AL		= "intellect_al";

		internal const string ACST_CTYPE		= "ctype";
		internal const string ACST_FASS			= "fass";
		internal const string ACST_AWC			= "awc";
		internal const string ACST_CACS			= "cacs";
		internal const string ACST_RBT			= "rbt";
		internal const string ACST_CMN_OPT		= "cmn_opt";
		internal const string ACST_CARD_OPT		= "card_opt";

		internal const string TIMER_SECONDS		= "timer_seconds";

		/// <summary>
		/// List of parameters, that affect connection to panel.
		/// </summary>
		internal static readonly string[] CONNECTION_RELATED_PARAMS =
		{
			INTERFACE,
			PORT,
			BAUD_RATE,
			USER_CODE,
			IP_ADDRESS,
			IP_PORT,
			COM_TYPE,
			PANEL_TYPE
		};
	}
}
