/*
 * Holds the field names of the access level item table as string constants. Each row pairs an
 * access level with a reader address and a timezone, plus flags for card type, PIN, antipassback
 * and lock and zone permissions.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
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
        /// The value is UserGlobalAntipassback, which differs from the constant's name. Look the
        /// field up through this constant, not by retyping its name.
        /// </summary>
        public const string UseGlobalAntipassback = "UserGlobalAntipassback";
        public const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
        public const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
        public const string PermmisionToArmZone = "PermmisionToArmZone";
        public const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
        public const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";
    }
}
