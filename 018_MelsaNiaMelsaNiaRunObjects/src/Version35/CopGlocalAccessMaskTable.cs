/*
 * Holds the column keys systemState and floor, with identifiers in the same lower camelCase as
 * their values.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //copglobalaccessmask
    static class CopGlocalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string floor = "floor";
    }
}
