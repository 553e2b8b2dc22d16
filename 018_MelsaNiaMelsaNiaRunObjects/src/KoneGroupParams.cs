/*
 * Parameter keys for the Kone group object types, one static class per type. Every value starts
 * with an underscore. Some values repeat across classes, so a key string alone does not show which
 * class declared it.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class KoneGroupCallTypeParams
    {
        /// <summary>
        /// This constant has the same text as KoneGroupParams.NUMBER. The two keys differ only by
        /// the object type they are read from.
        /// </summary>
        internal const string NUMBER = "_number";
        internal const string NUMBER_BYPASS = "_number_bypass";
        internal const string LIFTS = "_lifts";
        internal const string NUMBER_PASSENGERS = "_number_passengers";
    }

    internal static class KoneGroupControllerParams
    {
        internal const string IP = "_ip";
        internal const string PORT = "_port";
        internal const string TYPE = "_type";
        internal const string WHAT_SEND_ON_START = "_what_send_on_start";
        /// <summary>
        /// _time_of_reconnection and _what_send_on_start are snake_case, like the other controller
        /// keys.
        /// </summary>
        internal const string TIME_OF_RECONNECTION = "_time_of_reconnection";
    }

    internal static class KoneGroupCopParams
    {
        internal const string ELEVATOR_ID = "_elevator_id";
        /// <summary>
        /// This constant has the same value as KoneGroupDopParams.USE_MASK.
        /// </summary>
        internal const string USE_MASK = "_use_mask";
    }

    internal static class KoneGroupDopCtParams
    {
        internal const string CALL_TYPE = "_call_type";
    }

    internal static class KoneGroupDopParams
    {
        internal const string TERMINAL_ID = "_terminal_id";
        /// <summary>
        /// This constant has the same value as KoneGroupFloorParams.FLOOR_ID.
        /// </summary>
        internal const string FLOOR_ID = "_floor_id";
        internal const string SOURCE_FLOOR_SIDE = "_source_floor_side";
        internal const string USE_MASK = "_use_mask";
        /// <summary>
        /// This value is camelCase, unlike the snake_case keys around it, so it cannot be rebuilt
        /// from the constant name.
        /// </summary>
        internal const string AUTO_SEND_RCGIF_FRAME = "_autoSendRcgifFrame";
    }

    internal static class KoneGroupFloorParams
    {
        internal const string FLOOR_ID = "_floor_id";
        internal const string FRONT_SIDE_SERVED = "_front_side_served";
        internal const string REAR_SIDE_SERVED = "_rear_side_served";
    }

    internal static class KoneGroupParams
    {
        internal const string NUMBER = "_number";
        internal const string FLOOR_COUNT = "_floor_count";
    }
}
