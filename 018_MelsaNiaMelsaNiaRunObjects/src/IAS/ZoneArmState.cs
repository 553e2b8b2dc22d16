/*
 * Enumerates zone arm states as ints 0 to 3, so an unset ZoneArmState field reads as ARM.
 */
namespace MelsaNia.MelsaNiaRun.Objects.IAS
{
    #region Enums

    internal enum ZoneArmState
    {
        ARM = 0,
        DISARM = 1,
        PART_ARM = 2,
        UNKNOWN = 3
    }

    #endregion Enums
}
