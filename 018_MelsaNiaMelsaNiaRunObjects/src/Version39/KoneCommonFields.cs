/*
 * Four field names for allowed destination and allowed source values, each in a front and a rear
 * variant.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class KoneCommonFields
    {
        internal const string allowedDestinationFront = "allowedDestinationFront";

        internal const string allowedDestinationRear = "allowedDestinationRear";

        internal const string allowedSourceFront = "allowedSourceFront";

        internal const string allowedSourceRear = "allowedSourceRear";
    }
}
