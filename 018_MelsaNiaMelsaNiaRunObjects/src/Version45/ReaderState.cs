/*
 * Lists reader states. Only LINK_LOST is given a value; each later member counts up by one.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal enum ReaderState
  {
    /// <summary>
    /// With LINK_LOST = 0, LINK_SET is 1 and DOOR_FAULT is 16. Inserting a member shifts every
    /// later value.
    /// </summary>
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
    ZONE_ARMED,
    DURESS,
    DOOR_TAMPER,
    DOOR_FAULT,
  }
}
