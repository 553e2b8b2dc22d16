/*
 * Holds the column keys systemState and floor; here the floor constant is named FLOOR.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //dopglobalaccessmask
    static class DopGlobalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string FLOOR = "floor";
    }
}
