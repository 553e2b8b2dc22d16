/*
 * Lists eleven reader states with contiguous values 0x0 to 0xa. The default is LINK_LOST, and
 * casting 0xb gives a value that matches no member.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    #region Enums

    internal enum ReaderState
    {
        LINK_LOST = 0x0,
        LINK_SET = 0x1,
        ALARM = 0x2,
        RELAY_UNLOCK = 0x3,
        DOOR_OPEN = 0x4,
        EXIT_BUTTON = 0x5,
        DOOR_HOLD = 0x6,
        DOOR_CRACKED = 0x7,
        DOOR_LOCKED = 0x8,
        SLUICE_LOCKED = 0x9,
        READER_TAMPER = 0xa
    }

    #endregion Enums
}
