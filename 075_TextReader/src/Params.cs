/*
 * String keys naming the reader settings, mostly matching IReaderConfig members, plus a COM port
 * entry.
 */
namespace TextReader {

	static class Params {

		internal const string COM_PORT = "_com_port";
		internal const string INPUT_FORMAT = "input_format";
		internal const string USE_CUSTOM_PARSE = "custom_parse";
		internal const string LENGHT_RANGE = "lenght_range";
		internal const string OFFSET_RANGE = "offset_range";
		internal const string LENGHT_CODE = "lenght_code";
		internal const string OFFSET_CODE = "offset_code";
		internal const string LENGHT_FAC = "lenght_fac";
		internal const string OFFSET_FAC = "offset_fac";
		/// <summary>
		/// The boolean options named in ReadSettings get no key of their own; only custom_parse has
		/// a separate key.
		/// </summary>
		internal const string SETTINGS_FLAGS = "settings_flags";
		internal const string LSB_PARITY_TYPE = "lsb_parity_type";
		internal const string MSB_PARITY_TYPE = "msb_parity_type";
		internal const string FACILITY = "facility";
	}
}
