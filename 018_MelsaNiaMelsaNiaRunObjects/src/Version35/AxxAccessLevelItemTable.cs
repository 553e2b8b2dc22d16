/*
 * Holds the column names for access level item rows. Each row ties an AccessLevelId to a
 * ReaderAddress and a TimezoneId, together with its options.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //axxAccessLevels
    static class AxxAccessLevelItemTable
    {
        internal const string AccessLevelId                          = "AccessLevelId";
        internal const string ReaderAddress                          = "ReaderAddress";
        internal const string TimezoneId                             = "TimezoneId";
        /// <summary>
        /// The antipassback and PIN options are separate columns, and local and global antipassback
        /// are distinct keys.
        /// </summary>
        internal const string UseLocalAntipassback                   = "UseLocalAntipassback";
        internal const string CardType                               = "CardType";
        internal const string UsePinCard                             = "UsePinCard";
        internal const string UseGlobalAntipassback                  = "UserGlobalAntipassback";
        /// <summary>
        /// The values must be used with the Permmision spelling as written, because keys match
        /// column names only on the exact string.
        /// </summary>
        internal const string PermmisionToOpenLockPermanently        = "PermmisionToOpenLockPermanently";
        internal const string PermmisionToCloseLockIfOpen            = "PermmisionToCloseLockIfOpen";
        internal const string PermmisionToArmZone                    = "PermmisionToArmZone";
        internal const string PermmisionToDisarmZone                 = "PermmisionToDisarmZone";
        internal const string PermmisionToPassThroughTheBlockedReader= "PermmisionToPassThroughTheBlockedReader";
        internal const string PermissionKe                           = "PermissionKe";
    }
}
