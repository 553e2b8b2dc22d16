/*
 * Eight field names. entry_delay and exit_delay use underscores, while the others are camel case.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    internal static class SensorsNasTable
    {
        internal const string ID = "id";
        internal const string NUMER_WEJ = "numerWej";
        internal const string KONF_WEJ = "konfWej";
        internal const string BLOCK_RDR_BITS = @"blockRdrBits";
        internal const string ACTION = @"action";
        internal const string ENTRY_DELAY = @"entry_delay";
        internal const string EXIT_DELAY = @"exit_delay";
        internal const string SENSITIVITY = @"sensitivity";
    }
}
