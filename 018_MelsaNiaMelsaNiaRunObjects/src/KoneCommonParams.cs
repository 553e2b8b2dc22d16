/*
 * Four camelCase keys for allowed front and rear sources and destinations, with no leading
 * underscore.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    static class KoneCommonParams
    {
        internal const string allowedDestinationFront = "allowedDestinationFront";
        internal const string allowedDestinationRear = "allowedDestinationRear";
        internal const string allowedSourceFront = "allowedSourceFront";
        internal const string allowedSourceRear = "allowedSourceRear";
    }
}
