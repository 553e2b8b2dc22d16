/*
 * Gives the numeric codes 0 to 3 for door modes and door-open reasons. Casting a number outside
 * that range yields an unnamed value instead of throwing.
 */
namespace QuadeDor.run.Protocol
{
    internal enum DoorMode
    {
        ByCard = 0,
        PermanentlyLocked = 1,
        PermanentlyOpened = 2,
        ByCardAndPin = 3
    }

    internal enum DoorOpenState
    {
        Open = 0,
        ByButton = 1,
        ByKey = 2,
        OpenedTooLong = 3
    }
}
