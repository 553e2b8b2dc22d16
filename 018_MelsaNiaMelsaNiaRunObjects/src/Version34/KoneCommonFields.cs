/*
 * Holds four constants whose texts equal their identifiers, pairing Destination and Source each
 * with Front and Rear.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class KoneCommonFields
	{
		internal const string allowedDestinationFront = "allowedDestinationFront";
		internal const string allowedDestinationRear = "allowedDestinationRear";
		internal const string allowedSourceFront = "allowedSourceFront";
		internal const string allowedSourceRear = "allowedSourceRear";
		

	}
}
