/*
 * Thirteen field names for an access level item: reader, timezone, antipassback, card and
 * permission flags. Most values match their identifiers exactly.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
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
    /// UseGlobalAntipassback holds the text UserGlobalAntipassback, so that exact spelling is what
    /// gets matched.
    /// </summary>
    internal const string UseGlobalAntipassback = "UserGlobalAntipassback";
    /// <summary>
    /// The Permmision spelling is part of the stored text in all five names that use it.
    /// </summary>
    internal const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
    internal const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
    internal const string PermmisionToArmZone = "PermmisionToArmZone";
    internal const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
    internal const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";
    internal const string PermissionKe = "PermissionKe";
  }
}
