/*
 * Parameter key strings grouped by area: form editor layout, global manager display, rule, react
 * and shell command settings. A separate class holds one react identifier. Most keys are lowercase
 * snake case and many carry a prefix naming their group, so code that looks them up must use these
 * exact spellings.
 */
namespace QuadeDor {
	
	internal static class Params {
		// form editor parameters
		internal const string POS_X = "pos_x";
		internal const string POS_Y = "pos_y";
		internal const string POS_H = "pos_h";
		internal const string POS_W = "pos_w";
		internal const string FIXED_LAYOUT = "fixed_layout";
		internal const string TOP_LEVEL = "top_level";

// global manager parameters
		internal const string SHOW_TIME = "show_time";
		internal const string MONITOR = "monitor";
		internal const string MAX_SHOW = "max_show";
		internal const string SHOW_TYPE = "show_type";
		internal const string SELECT_TYPE = "select_type";
		internal const string SELECT_ALM_TYPE = "select_alm_type";
		internal const string PROP_SHOW = "prop_show";
		internal const string HIDE_CONFIRMED = "hide_confirmed";
		internal const string SHOW_LAST_INFO = "show_last_info";

// rule parameters
		internal const string CAN_BE_CLEARED = "can_be_cleared";
		internal const string PROTO_COLOR = "proto_color";
		internal const string HIDE_L_TYPE = "hide_l_type";
		internal const string HIDE_L_EVENT = "hide_l_event";
		internal const string USER_L_MODE = "user_l_mode";
		internal const string TEMPLATE = "template";

		/// <summary>
		/// Two sync keys that differ only by the ex_ prefix, matching the FIELDS and EX_FIELDS
		/// table names kept in Devices.
		/// </summary>
		internal const string FIELDS_SYNC = "fields_sync";
		internal const string EX_FIELDS_SYNC = "ex_fields_sync";

		/// <summary>
		/// Fourteen keys sharing the rule_service_ prefix, covering template, rule, source, action,
		/// colour, format, computer, operator and guid values.
		/// </summary>
		internal const string RULE_SERVICE_TEMPLATE = "rule_service_template";
		internal const string RULE_SERVICE_RULE = "rule_service_rule";
		internal const string RULE_SERVICE_SRC_TYPE = "rule_service_src_type";
		internal const string RULE_SERVICE_SRC_ID ="rule_service_src_id";
		internal const string RULE_SERVICE_ACTION = "rule_service_action";
		internal const string RULE_SERVICE_COLOR = "rule_service_color";
		internal const string RULE_SERVICE_SRC_NAME = "rule_service_src_name";
		internal const string RULE_SERVICE_SRC_TYPE_NAME = "rule_service_src_type_name";
		internal const string RULE_SERVICE_ACTION_NAME = "rule_service_action_name";
		internal const string RULE_SERVICE_PFLAG = "rule_service_pflag";
		internal const string RULE_SERVICE_PFMT = "rule_service_pfmt";
		internal const string RULE_SERVICE_COMPUTER_NAME = "rule_service_computer_name";
		internal const string RULE_SERVICE_OPERATOR_ID = "rule_service_operator_id";
		internal const string RULE_SERVICE_GUID = "rule_service_guid";

		internal const string SLAVE_TO_SLAVE_SYNC = "slave_to_slave_sync";
		internal const string CAM_TO_SLAVE_SYNC = "cam_to_slave_sync";

		/// <summary>
		/// Rule timing and notification keys; like the constant names, their values carry the rule_
		/// prefix.
		/// </summary>
		internal const string RULE_SKIP_TIMEOUT = "rule_skip_timeout";
		internal const string RULE_NOTIFY = "rule_notify";
		internal const string RULE_EXPIRE = "rule_expire";
		internal const string RULE_TIMEOUT = "rule_timeout";

		// react parameters
		internal const string REACT_MODE = "react_mode";
		internal const string REACT_DEST_TYPE = "react_dest_type";
		internal const string REACT_DEST_ID = "react_dest_id";
		internal const string REACT_ACTION = "react_action";
		/// <summary>
		/// Unlike the other react keys, this value has no react_ prefix: the stored key is
		/// req_cmnt.
		/// </summary>
		internal const string REACT_REQ_CMNT = "req_cmnt";

		// shell command parameters
		internal const string SHELL_CMD = "shell_cmd";
		internal const string SHELL_VERB = "shell_verb";

		/// <summary>
		/// Declared apart from the grouped sections; its key operator_comment carries no group
		/// prefix.
		/// </summary>
		internal const string OPERATOR_COMMENT = "operator_comment";
	}

	/// <summary>
	/// Holds react identifiers; unlike the Params keys, this value is uppercase, like the names in
	/// Events.
	/// </summary>
	internal static class Reacts {
		internal const string CHECK_INIT = "CHECK_INIT";
	}

}
