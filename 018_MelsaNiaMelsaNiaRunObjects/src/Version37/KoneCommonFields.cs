/*
 * Holds four constant string keys, front and rear variants of allowed source and destination,
 * whose values equal their member names.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	internal static class KoneCommonFields
	{
		public const string allowedDestinationFront = "allowedDestinationFront";
		public const string allowedDestinationRear = "allowedDestinationRear";
		public const string allowedSourceFront = "allowedSourceFront";
		public const string allowedSourceRear = "allowedSourceRear";
	}
}
