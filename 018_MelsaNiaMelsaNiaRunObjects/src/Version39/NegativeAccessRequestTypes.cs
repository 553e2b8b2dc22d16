/*
 * Integer codes 1 to 3 for negative access request kinds, with no code for 0.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class NegativeAccessRequestTypes
    {
        internal const int SuspeciousBehavior = 1;
        internal const int RepeatedRequestCancelled = 2;
        internal const int AccessDeniedNoPin = 3;
    }
}
