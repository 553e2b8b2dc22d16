/*
 * Collects the access level item table's field names as constants. Each row binds an access level,
 * a reader address and a timezone, and carries flags for card type, PIN, both antipassback kinds
 * and four permissions.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
    internal static class AxxAccessLevelItemTable
    {
        #region Fields

        public const string AccessLevelId = "AccessLevelId";
        public const string ReaderAddress = "ReaderAddress";
        public const string TimezoneId = "TimezoneId";
        public const string UseLocalAntipassback = "UseLocalAntipassback";
        public const string CardType = "CardType";
        public const string UsePinCard = "UsePinCard";
        /// <summary>
        /// This field's value is UserGlobalAntipassback, not the constant's name. A lookup that
        /// retypes the constant name as a string would not find it.
        /// </summary>
        public const string UseGlobalAntipassback = "UserGlobalAntipassback";
        public const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
        public const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
        public const string PermmisionToArmZone = "PermmisionToArmZone";
        public const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
        public const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";

        #endregion Fields
    }
}
