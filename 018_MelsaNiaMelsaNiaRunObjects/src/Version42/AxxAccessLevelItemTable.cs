/*
 * Column names for one item of an access level: access level, reader address and timezone, card
 * type, antipassback and PIN use, and permissions for the lock, zones and blocked readers.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class AxxAccessLevelItemTable
    {
        internal const string AccessLevelId = "AccessLevelId";

        internal const string ReaderAddress = "ReaderAddress";

        internal const string TimezoneId = "TimezoneId";

        internal const string UseLocalAntipassback = "UseLocalAntipassback";

        internal const string CardType = "CardType";

        internal const string UsePinCard = "UsePinCard";

        /// <summary>
        /// The column text is UserGlobalAntipassback, not the constant's own name, so search by the
        /// string.
        /// </summary>
        internal const string UseGlobalAntipassback = "UserGlobalAntipassback";

        internal const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";

        internal const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";

        internal const string PermmisionToArmZone = "PermmisionToArmZone";

        internal const string PermmisionToDisarmZone = "PermmisionToDisarmZone";

        internal const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";

        internal const string PermissionKe = "PermissionKe";
    }
}
