/*
 * Holds the same columns as DopSpecificAccessMaskTable plus callType, so each row also carries a
 * call type value.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //dopwithctaccessmask
    static class DopWithCtAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";
        internal const string callType = "callType";
    }
}
