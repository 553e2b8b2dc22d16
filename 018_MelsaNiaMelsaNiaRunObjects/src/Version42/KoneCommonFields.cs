/*
 * Column names for the four allowed-source and allowed-destination fields, split into front and
 * rear; each string equals its constant name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    static class KoneCommonFields
    {
        internal const string allowedSourceFront = "allowedSourceFront";
        internal const string allowedDestinationFront = "allowedDestinationFront";
        internal const string allowedSourceRear = "allowedSourceRear";
        internal const string allowedDestinationRear = "allowedDestinationRear";
    }
}
