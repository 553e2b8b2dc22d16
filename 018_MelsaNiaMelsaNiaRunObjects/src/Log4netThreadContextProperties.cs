/*
 * A single thread-context property name whose value is the short key contr.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class Log4netThreadContextProperties
    {
        internal const string CONTR = "contr";
    }
}
