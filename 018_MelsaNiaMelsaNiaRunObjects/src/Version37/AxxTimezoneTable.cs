/*
 * Holds the Name column key under the upper-case identifier NAME.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //axxTimeZones
    static class AxxTimezoneTable
    {
        internal const string NAME = "Name";
    }
}
