// Parameter names of the elevator-group objects (declared nowhere in the part): written from their
// callers in Version46 (level items of call terminals and floors); the same names KoneGroupParams
// and KoneCommonParams hold.
namespace MelsaNia.MelsaNiaRun.Objects.KONE
{
    internal static class KONE
    {
        internal const string PARAM_NUMBER = "_number";
        internal const string PARAM_LIFTS = "_lifts";
        internal const string PARAM_NUMBER_PASSENGERS = "_number_passengers";
        internal const string PARAM_FLOOR_ID = "_floor_id";
        internal const string PARAM_FRONT_SIDE_SERVED = "_front_side_served";
        internal const string PARAM_REAR_SIDE_SERVED = "_rear_side_served";
    }
}
