/*
 * States 0 to 10 are contiguous; casting any other int yields an unnamed value without error.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
	enum ReaderState
	{
		LINK_LOST = 0,
		LINK_SET = 1,
		ALARM = 2,
		RELAY_UNLOCK = 3,
		DOOR_OPEN = 4,
		EXIT_BUTTON = 5,
		DOOR_HOLD = 6,
		DOOR_CRACKED = 7,
		DOOR_LOCKED = 8,
		SLUICE_LOCKED = 9,
		READER_TAMPER = 10
	}
}
