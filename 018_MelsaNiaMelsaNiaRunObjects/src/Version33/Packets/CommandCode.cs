/*
 * Lists command codes with explicit hex values from 0x1B to 0x28, skipping 0x20; declaration order
 * does not follow value, for example 0x1B comes second.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version33.Packets
{
	enum CommandCode
	{
		GET_INPUT_STATES = 0x1C,
		SET_DATE_TIME = 0x1B,
		DEC = 0x1D,
		GET_READER_STATES = 0x1E,
		ONLINE_MODE = 0x1F,
		RESTART = 0x21,
		EMULATE_PASS = 0x22,
		MANAGE_OUTPUT = 0x23,
		READ_STATUS_BYTE = 0x24,
		CLEAR_STATUS_BYTE = 0x25,
		CLEAR_ALARMS = 0x26,
		GET_PC_INFO = 0x27,
		GET_ENVIRONMENTAL_INFO = 0x28
	}
}
