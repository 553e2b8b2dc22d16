/*
 * Numbers reader states implicitly from LINK_LOST at 0, so ALARM is 2 and UNLOCKED_TO_LONG is 12;
 * inserting a member shifts every later value.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal enum ReaderState
	{
		LINK_LOST = 0,
		LINK_SET,

		ALARM,

		RELAY_UNLOCK,
		DOOR_OPEN,
		EXIT_BUTTON,
		DOOR_HOLD,
		DOOR_CRACKED,
		DOOR_LOCKED,
		SLUICE_LOCKED,
		READER_TAMPER,
		EMERGENCY_BUTTON,
		UNLOCKED_TO_LONG,
	}
}
