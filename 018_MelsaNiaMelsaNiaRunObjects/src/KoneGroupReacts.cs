/*
 * Reaction names for Kone group objects, each value equal to its constant name. They come as send
 * and clear pairs for the global and per-panel DOP and COP masks, plus SEND_CFG and a disconnect
 * command.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class KoneGroupReacts
    {
        /// <summary>
        /// Same text as MelsaNiaReacts.SEND_CFG; the receiving object type decides which one
        /// applies.
        /// </summary>
        internal const string SEND_CFG = "SEND_CFG";
        internal const string SEND_GLOBAL_DOP_MASK = "SEND_GLOBAL_DOP_MASK";
        internal const string SEND_GLOBAL_COP_MASK = "SEND_GLOBAL_COP_MASK";
        /// <summary>
        /// Each CLEAR name pairs with the SEND name of the same mask scope, global or per-panel.
        /// </summary>
        internal const string CLEAR_GLOBAL_DOP_MASK = "CLEAR_GLOBAL_DOP_MASK";
        internal const string CLEAR_GLOBAL_COP_MASK = "CLEAR_GLOBAL_COP_MASK";
        internal const string DISCONNECT_WITH_CONTROLLERS = "DISCONNECT_WITH_CONTROLLERS";
        internal const string DOP_SEND_MASK = "DOP_SEND_MASK";
        internal const string DOP_CLEAR_MASK = "DOP_CLEAR_MASK";
        internal const string COP_SEND_MASK = "COP_SEND_MASK";
        internal const string COP_CLEAR_MASK = "COP_CLEAR_MASK";
    }
}
