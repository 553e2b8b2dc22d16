/*
 * Output reaction names whose values equal their constant names: on, off, inverse and on-for-time.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class OutputReacts
    {
        internal const string ON = "ON";
        internal const string OFF = "OFF";
        internal const string INVERSE = "INVERSE";
        internal const string ON_TIME = "ON_TIME";
    }
}
