/*
 * Keeps the access level item fields as constants. Each row joins an access level, a reader
 * address and a timezone with per-reader flags for cards, PIN, antipassback, locks and zones.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version19
{
    internal static class AxxAccessLevelItemTable
    {
        public const string AccessLevelId = "AccessLevelId";
        public const string ReaderAddress = "ReaderAddress";
        public const string TimezoneId = "TimezoneId";
        public const string UseLocalAntipassback = "UseLocalAntipassback";
        public const string CardType = "CardType";
        public const string UsePinCard = "UsePinCard";
        /// <summary>
        /// Its value, UserGlobalAntipassback, is not the constant's own name. Reading this field by
        /// any other spelling finds nothing.
        /// </summary>
        public const string UseGlobalAntipassback = "UserGlobalAntipassback";
        public const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
        public const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
        public const string PermmisionToArmZone = "PermmisionToArmZone";
        public const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
        public const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";
    }
}
