/*
 * Holds four field name keys: allowed source and allowed destination, each split into a front and
 * a rear side.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    static class KoneCommonFields
    {
        internal const string allowedDestinationFront = "allowedDestinationFront";
        internal const string allowedDestinationRear  = "allowedDestinationRear";
        internal const string allowedSourceFront      = "allowedSourceFront";
        internal const string allowedSourceRear       = "allowedSourceRear";
    }
}
