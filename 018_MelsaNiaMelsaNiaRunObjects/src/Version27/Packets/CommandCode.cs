/*
 * Lists command codes with explicit hex values; declaration order is not numeric, for example
 * SET_DATE_TIME 0x1B follows 0x1C.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
	enum CommandCode
	{
		GET_FIRMWARE_VERSION = 0x11,
		GET_INPUT_STATES = 0x1C,
		SET_DATE_TIME = 0x1B,
		DEC = 0x1D,
		GET_READER_STATES = 0x1E,
		CHANGE_ONLINE_MODE = 0x1F,
		GET_INFO = 0x20,
		RESTART = 0x21,
		READER_UPDATE = 0x22,
		MANAGE_OUTPUT = 0x23
	}
}
