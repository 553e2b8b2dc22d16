/*
 * Holds constant string keys for access level item records: level id, reader address, timezone,
 * antipassback, card type and PIN card flags, and permission keys.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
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
		/// The member is UseGlobalAntipassback but its key text is "UserGlobalAntipassback";
		/// lookups use the text, not the member name.
		/// </summary>
		public const string UseGlobalAntipassback = "UserGlobalAntipassback";
		/// <summary>
		/// The five Permmision keys use that spelling in name and value alike, unlike PermissionKe.
		/// </summary>
		public const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
		public const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
		public const string PermmisionToArmZone = "PermmisionToArmZone";
		public const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
		public const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";
		public const string PermissionKe = "PermissionKe";
	}


}
