/*
 * Holds twelve internal name constants. All but one carry text identical to the identifier, and
 * callers always receive the text rather than the identifier.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
	static class AxxAccessLevelItemTable
	{
		internal const string AccessLevelId = "AccessLevelId";
		internal const string ReaderAddress = "ReaderAddress";
		internal const string TimezoneId = "TimezoneId";
		internal const string UseLocalAntipassback = "UseLocalAntipassback";
		internal const string CardType = "CardType";
		internal const string UsePinCard = "UsePinCard";
		/// <summary>
		/// The text here is "UserGlobalAntipassback", so anything matching this name must match
		/// that exact spelling, not the identifier.
		/// </summary>
		internal const string UseGlobalAntipassback = "UserGlobalAntipassback";
		internal const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
		internal const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
		internal const string PermmisionToArmZone = "PermmisionToArmZone";
		internal const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
		internal const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";
	}
}
