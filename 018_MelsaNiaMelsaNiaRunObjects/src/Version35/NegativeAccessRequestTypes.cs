/*
 * Holds integer codes 1 to 3. Zero has no name, so a zero value matches none of them.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    static class NegativeAccessRequestTypes
    {
        internal const int SuspeciousBehavior       = 1;
        internal const int RepeatedRequestCancelled = 2;
        internal const int AccessDeniedNoPin        = 3;
    }
}
