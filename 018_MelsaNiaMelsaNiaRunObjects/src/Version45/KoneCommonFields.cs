/*
 * Four field names that cover each mix of destination or source with front or rear.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class KoneCommonFields
  {
    internal const string allowedDestinationFront = "allowedDestinationFront";
    internal const string allowedDestinationRear = "allowedDestinationRear";
    internal const string allowedSourceFront = "allowedSourceFront";
    internal const string allowedSourceRear = "allowedSourceRear";
  }
}
