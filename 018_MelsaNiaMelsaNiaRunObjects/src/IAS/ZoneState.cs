/*
 * Lists zone states 0 to 2; an unset ZoneState field reads as UNKNOWN, value 0.
 */
namespace MelsaNia.MelsaNiaRun.Objects.IAS
{
    #region Enums

    internal enum ZoneState
    {
        UNKNOWN    = 0,
        CNTR_UNKNOWN = 1,
        CNTR_LINK_LOST = 2
    }

    #endregion Enums
}
