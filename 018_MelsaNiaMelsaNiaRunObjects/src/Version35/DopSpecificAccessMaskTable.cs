/*
 * Holds the column keys dopId and dopFloorId in addition to systemState and floor. floor and
 * dopFloorId are separate columns.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //dopspecificaccessmask
    static class DopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";
    }
}
